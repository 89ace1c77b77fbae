using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;

namespace Privivan.Blazor.Components
{
    /// <summary>
    /// Generated partial type that carries the shared using directives for the components in this
    /// namespace; it renders nothing.
    /// </summary>
    public partial class _Imports
    {
    }
}
