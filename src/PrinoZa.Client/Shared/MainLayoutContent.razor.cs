/*
 * Wraps the page body in main and article markup, with a NotificationContainer placed above the
 * body content. The notification and long-operation services that this component receives from an
 * ancestor are passed on again to Body's content. They are nested as two CascadingValue
 * components, so Body sees both. The TypeInference helpers build each CascadingValue with its
 * IsFixed, Value and ChildContent attributes.
 */
using PrinoZa.Client.Services;
using Microsoft.AspNetCore.Components;

namespace PrinoZa.Client.Shared;

public class MainLayoutContent : ComponentBase
{
    /// <summary>
    /// This is filled from an ancestor cascading value of the same type; if none exists, it stays
    /// null and null is cascaded onward.
    /// </summary>
    [CascadingParameter]
    INotificationService NotificationService { get; set; }
    [CascadingParameter]
    ILongOperationService LongOperationService { get; set; }

    [Parameter]
    public RenderFragment Body { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "main");
        __builder.OpenElement(1, "article");
        __builder.AddAttribute(2, "class", "content px-1");
        __builder.OpenComponent<PrinoZa.Client.Shared.Containers.NotificationContainer>(3);
        __builder.CloseComponent();
        __builder.AddMarkupContent(4, "\r\n        ");
        // IsFixed is true, so descendants read the value once and are not re-rendered if it later
        // changes. Replacing a service instance afterward would not reach them.
        TypeInference.CreateCascadingValue_0<PrinoZa.Client.Services.INotificationService>(__builder, 5, 6, true, 7, NotificationService, 8, (__builder2) => {
            TypeInference.CreateCascadingValue_1<PrinoZa.Client.Services.ILongOperationService>(__builder2, 9, 10, true, 11, LongOperationService, 12, (__builder3) => {
                __builder3.AddContent(13, Body);
            }
            );
        }
        );
        __builder.CloseElement();
        __builder.CloseElement();
    }

    /// <summary>
    /// Each helper opens a CascadingValue whose TValue is inferred from the value argument and sets
    /// its three attributes at the given sequence numbers. The two helpers have identical bodies.
    /// </summary>
    static class TypeInference
    {
        public static void CreateCascadingValue_0<TValue>(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, bool __arg0, int __seq1, TValue __arg1, int __seq2, Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<Microsoft.AspNetCore.Components.CascadingValue<TValue>>(seq);
        __builder.AddAttribute(__seq0, "IsFixed", __arg0);
        __builder.AddAttribute(__seq1, "Value", __arg1);
        __builder.AddAttribute(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
        public static void CreateCascadingValue_1<TValue>(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, bool __arg0, int __seq1, TValue __arg1, int __seq2, Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<Microsoft.AspNetCore.Components.CascadingValue<TValue>>(seq);
        __builder.AddAttribute(__seq0, "IsFixed", __arg0);
        __builder.AddAttribute(__seq1, "Value", __arg1);
        __builder.AddAttribute(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
    }
}
