/*
 * Renders a dismissible Bootstrap alert around ChildContent, with its color class picked from
 * Tipo, and renders nothing while ExibirAlerta is false. Exibir and Ocultar set that flag, and the
 * close button's click calls Ocultar.
 */
using System;
using Pelrifen.Domain.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelrifen.UI.Web.Components
{
    public class Alerta : ComponentBase
    {
        [Parameter]
        [EditorRequired]
        public EAlertType Tipo { get; set; }
        [Parameter]
        public bool ExibirAlerta { get; set; }
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        public void Exibir()
        {
            ExibirAlerta = true;
        }

        public void Ocultar()
        {
            ExibirAlerta = false;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // When hidden, the render tree is empty, so the alert leaves the DOM instead of being
            // hidden with CSS.
            if (!ExibirAlerta)
                return;

            // Any value other than the four listed falls back to alert-dark.
            var classeAlerta = Tipo switch
            {
                EAlertType.Success => "alert-success",
                EAlertType.Danger => "alert-danger",
                EAlertType.Warning => "alert-warning",
                EAlertType.Info => "alert-info",
                _ => "alert-dark"
            };

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"alert {classeAlerta} alert-dismissible fade show");
            builder.AddAttribute(2, "role", "alert");
            builder.AddContent(3, ChildContent);
            builder.AddMarkupContent(4, "\n                \n                ");
            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "type", "button");
            builder.AddAttribute(7, "class", "btn-close");
            builder.AddAttribute(8, "data-bs-dismiss", "alert");
            builder.AddAttribute(9, "aria-label", "Close");
            // Blazor treats the delegate as the click handler and re-renders the component
            // afterwards, so a click removes the markup.
            builder.AddAttribute(10, "onclick", new Action(Ocultar));
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
