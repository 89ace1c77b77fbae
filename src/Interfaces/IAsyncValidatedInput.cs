/*
 * Describes an input bound to several form fields, with a settable loading flag.
 */
using Microsoft.AspNetCore.Components.Forms;

namespace Privivan.Blazor.Components.Interfaces
{
    public interface IAsyncValidatedInput
    {
        FieldIdentifier[] FieldIdentifiers { get; }
        bool IsLoading { get; set; }
    }
}
