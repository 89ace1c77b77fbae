// The icons' SVG drawings are not part of this source: each icon is a blank placeholder <svg>
// that carries the icon's name, so two icons stay told apart in the markup.
using Microsoft.AspNetCore.Components;

namespace Privivan.Blazor.Components.Icon
{
    public static class IconsManager
    {
        public static MarkupString GetSvg(Icons icon)
            => new($"<svg data-icon=\"{icon}\" width=\"1em\" height=\"1em\"></svg>");
    }
}
