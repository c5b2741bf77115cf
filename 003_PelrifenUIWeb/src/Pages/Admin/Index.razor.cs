/*
 * Renders the admin landing page, which only the SysAdmin role may open. It shows a horizontal,
 * scrollable Syncfusion menu built from a static table of text, icon class and URL, followed by an
 * empty footer div. BuildRenderTree lays out the wrapper div and the menu, then hands
 * RenderMenuEntries to MenuItems as its child content, turning each table row into one MenuItem.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Navigations;

namespace Pelrifen.UI.Web.Pages.Admin;

[Authorize(Roles = "SysAdmin")]
[Route("/Admin")]
public class Index : ComponentBase
{
    /// <summary>
    /// Each tuple becomes one menu item, in array order, so adding a row adds a menu entry with no
    /// other change.
    /// </summary>
    private static readonly (string Text, string IconCss, string Url)[] MenuEntries =
    {
        ("Contratos", "i-menu i-menu-admin-contrato", "/Admin/Contrato"),
        ("Lojas", "i-menu i-menu-admin-loja", "/Admin/Loja"),
        ("Usuários", "i-menu i-menu-admin-usuario", "/Admin/Usuario"),
        ("Consultorias", "i-menu i-menu-admin-consultoria", "/Admin/Consultoria"),
        ("Benchmarking", "i-menu i-menu-admin-benchmarking", "/Admin/Benchmarking"),
        ("Log Transações", "i-menu i-menu-admin-log", "/Admin/TimeLog"),
        ("Log Hub", "i-menu i-menu-admin-hub", "/Admin/TimeLogHub"),
        ("Log Conexões", "i-menu i-menu-admin-conn", "/Admin/TimeLogConnection"),
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container-fluid menu-app");

        builder.OpenComponent<SfMenu<MenuItem>>(2);
        builder.AddComponentParameter(3, "CssClass", "menu-sm-app-item");
        builder.AddComponentParameter(4, "EnableScrolling", true);
        builder.AddComponentParameter(5, "Orientation", Orientation.Horizontal);
        // The nested fragments run on their own builders, continuing the sequence numbers from 7.
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(menuBuilder =>
        {
            menuBuilder.OpenComponent<MenuItems>(7);
            menuBuilder.AddComponentParameter(8, "ChildContent", (RenderFragment)RenderMenuEntries);
            menuBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
        // Emitted after CloseElement, so the footer is a sibling of the menu container rather than
        // inside it.
        builder.AddMarkupContent(20, "\n\n<div class=\"footer\"></div>");
    }

    private static void RenderMenuEntries(RenderTreeBuilder builder)
    {
        for (var i = 0; i < MenuEntries.Length; i++)
        {
            if (i > 0)
            {
                // Whitespace goes only between items, never before the first.
                builder.AddMarkupContent(9, "\n            ");
            }

            var entry = MenuEntries[i];
            // Sequence numbers 10 to 13 stay fixed for each loop pass, as they mark source
            // positions rather than item indexes.
            builder.OpenComponent<MenuItem>(10);
            builder.AddComponentParameter(11, "Text", entry.Text);
            builder.AddComponentParameter(12, "IconCss", entry.IconCss);
            builder.AddComponentParameter(13, "Url", entry.Url);
            builder.CloseComponent();
        }
    }
}
