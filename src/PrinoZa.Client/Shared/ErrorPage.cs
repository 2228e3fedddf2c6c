/*
 * Renders a routable error page: a fixed heading, an optional developer message taken from the
 * route segment, and a help desk image scaled to half size by an inline style.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace PrinoZa.Client.Shared
{
    [Route("/ErrorPage/")]
    [Route("/ErrorPage/{ErrorMessage}")]
    public class ErrorPage : ComponentBase
    {
        [Parameter]
        public string? ErrorMessage { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>Sorry, something went wrong.</h3>");

            // The message block is skipped when the route supplies no segment or an empty one.
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                builder.OpenElement(1, "div");
                builder.AddContent(2, "Information for developers: ");
                builder.AddContent(3, ErrorMessage);
                builder.CloseElement();
            }

            builder.AddMarkupContent(4, @"<style>
    img.two {
        height: 50%;
        width: 50%;
    }
</style>
<img src=""images/HelpDesk.jpg"" alt=""Help Desk"" class=""two"">");
        }
    }
}
