/*
 * Lets a user reorder the chart-of-accounts entries for one layout and save that order. On
 * initialization the component loads the entries through the plan-account API service. It sorts
 * them by Ordem or OrdemFinanceiro depending on the Layout route value, then binds them to a
 * Syncfusion list box with drag-and-drop and move-up/down toolbar buttons. The render tree keeps a
 * reference to the list box, so Salvar can read the order left on screen, number it from 1 and
 * send it with PutClassificarAsync. Reiniciar re-sorts the loaded data by its stored order field,
 * and Cancelar returns to /PlanoConta without saving.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;

namespace Pelrifen.UI.Web.Pages.Configuracoes.PlanoConta;

/// <summary>
/// Only users in the Admin or Config role reach this page, and the last route segment is bound to
/// the Layout parameter.
/// </summary>
[Authorize(Roles = "Admin, Config")]
[Route("/PlanoConta/Classificar/{Layout}")]
public class Classificar : ComponentBase
{
    [Inject] private IPlanoContaApiService _planoContaApiService { get; set; } = null!;
    [Inject] private NotificationAppService _notificationAppService { get; set; } = null!;
    [Inject] private NavigationManager _navigation { get; set; } = null!;

    /// <summary>
    /// Filled by the reference capture during rendering; Classificacao reads the on-screen order
    /// from it, so it must not run before the first render.
    /// </summary>
    private SfListBox<string[], PlanoContaListaOutputDTO> ListBox;
    /// <summary>
    /// Stays null until the load succeeds, so the list box then shows its NoRecordsTemplate.
    /// </summary>
    private List<PlanoContaListaOutputDTO> Data { get; set; }
    [Parameter] public string Layout { get; set; } = null!;
    /// <summary>
    /// Drives the ProgressBar component; true only while OnInitializedAsync is waiting on the API.
    /// </summary>
    private bool progressBar;

    /// <summary>
    /// Sequence numbers passed to the builder are fixed per position, so the renderer can diff each
    /// render against the previous one; keep them constant when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Configurações | Plano de Contas | <b>Classificar</b></span></div>\n\n");
        builder.OpenComponent<ProgressBar>(1);
        builder.AddComponentParameter(2, "Exibir", progressBar);
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "container mt-3");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "row");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "col-md-12");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "card");
        builder.AddMarkupContent(12, "<div class=\"card-header\">\n                    Ordem\n                </div>\n                ");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "card-body");

        builder.OpenComponent<SfListBox<string[], PlanoContaListaOutputDTO>>(15);
        // The list box shows whatever list Data references, so assigning a new list to Data
        // rebinds it.
        builder.AddComponentParameter(16, "DataSource", (IEnumerable<PlanoContaListaOutputDTO>)Data);
        builder.AddComponentParameter(17, "Scope", "combined-list");
        builder.AddComponentParameter(18, "AllowDragAndDrop", true);
        builder.AddComponentParameter(19, "Height", "350px");
        // Adds the toolbar, field mapping (Descricao shown, Id as value) and item templates as
        // child content of the list box.
        builder.AddAttribute(20, "ChildContent", (RenderFragment)(listBuilder =>
        {
            listBuilder.OpenComponent<ListBoxToolbarSettings>(21);
            listBuilder.AddComponentParameter(22, "Items", new string[] { "MoveUp", "MoveDown" });
            listBuilder.CloseComponent();

            listBuilder.OpenComponent<ListBoxFieldSettings>(24);
            listBuilder.AddComponentParameter(25, "Text", "Descricao");
            listBuilder.AddComponentParameter(26, "Value", "Id");
            listBuilder.CloseComponent();

            listBuilder.OpenComponent<ListBoxTemplates<PlanoContaListaOutputDTO>>(28);
            listBuilder.AddAttribute(29, "NoRecordsTemplate", (RenderFragment)(emptyBuilder =>
            {
                emptyBuilder.AddMarkupContent(30, "<div class=\"grid-no-data\">Não há dados para exibir</div>");
            }));
            // Each item renders a layout icon, a flow icon and the description, with CSS classes
            // produced by MarkupHtml from the item's Layout and Fluxo.
            listBuilder.AddAttribute(31, "ItemTemplate", (RenderFragment<PlanoContaListaOutputDTO>)(context => itemBuilder =>
            {
                itemBuilder.OpenElement(32, "div");
                itemBuilder.OpenElement(33, "span");
                itemBuilder.AddAttribute(34, "class", MarkupHtml.LayoutIcon(context.Layout).ToString() + " me-2");
                itemBuilder.CloseElement();
                itemBuilder.OpenElement(36, "span");
                itemBuilder.AddAttribute(37, "class", MarkupHtml.FluxoIcon(context.Fluxo).ToString() + " me-2");
                itemBuilder.CloseElement();
                itemBuilder.OpenElement(39, "span");
                itemBuilder.AddContent(40, context.Descricao);
                itemBuilder.CloseElement();
                itemBuilder.CloseElement();
            }));
            listBuilder.CloseComponent();
        }));
        // Stores the rendered list box instance so the save handler can query its current item
        // order.
        builder.AddComponentReferenceCapture(41, value => ListBox = (SfListBox<string[], PlanoContaListaOutputDTO>)value);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "col-md-12 mt-2 mb-2");
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "card");
        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "card-footer");
        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "row row-cols-auto d-flex flex-row-reverse");
        builder.OpenElement(51, "div");

        builder.OpenComponent<SfButton>(52);
        builder.AddComponentParameter(53, "CssClass", "e-primary");
        builder.AddComponentParameter(54, "IconCss", "icon-btn icon-btn-salvar");
        builder.AddComponentParameter(55, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtSalvarClick));
        builder.AddAttribute(56, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(57, "Salvar")));
        builder.CloseComponent();

        builder.OpenComponent<SfButton>(59);
        builder.AddComponentParameter(60, "CssClass", "e-secundary");
        builder.AddComponentParameter(61, "IconCss", "icon-btn icon-btn-reiniciar");
        builder.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BtReiniciarClick));
        builder.AddAttribute(63, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(64, "Reiniciar")));
        builder.CloseComponent();

        builder.OpenComponent<SfButton>(66);
        builder.AddComponentParameter(67, "CssClass", "e-secundary");
        builder.AddComponentParameter(68, "IconCss", "icon-btn icon-btn-cancelar");
        // Cancelar leaves the page without calling the API, so any reordering is discarded.
        builder.AddComponentParameter(69, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/PlanoConta")));
        builder.AddAttribute(70, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(71, "Cancelar")));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Blazor renders after the first await, so the progress bar appears while GetAsync is
            // pending.
            progressBar = true;

            var result = await _planoContaApiService.GetAsync("A", "S", Layout);

            if (result.IsSuccess)
            {
                // When Layout equals "E,A" the entries are shown by Ordem; any other value orders
                // them by OrdemFinanceiro.
                Data = Layout == "E,A"
                    ? result.Value.OrderBy(x => x.Ordem).ToList()
                    : result.Value.OrderBy(x => x.OrdemFinanceiro).ToList();
                return;
            }

            // On an unsuccessful result, the title comes from the status code, or is an empty
            // string when CodeInTitle returns null.
            _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "",
            result.Message!, result.StatusCode.CodeInToastLevel());
        }
        catch (Exception ex)
        {
            // The toast body is HTML, holding the exception message, the inner exception and the
            // name of the handler that failed.
            _notificationAppService.ShowToast("Erro",
            $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);

        }
        finally
        {
            // Runs on success, failure and exception alike, so the progress bar is always hidden
            // once loading ends.
            progressBar = false;
        }
    }


    //Obter listagem e os ids na ordem da Combinada
    private List<PlanoContaOrdemDTO> Classificacao()
    {
        // Numbering starts at 1 and follows the list box order; items shown as B, A, C become
        // (B,1), (A,2), (C,3).
        int sequencia = 1;
        List<PlanoContaOrdemDTO> retorno = new List<PlanoContaOrdemDTO>();

        // GetDataList reflects drag-and-drop and toolbar moves, unlike Data, which keeps the order
        // it was loaded in.
        foreach (var item in ListBox.GetDataList())
        {
            retorno.Add(new PlanoContaOrdemDTO { Id = item.Id, Sequencia = sequencia++ });
        }

        return retorno;
    }

    private async Task BtSalvarClick()
    {
        try
        {
            //Lista na ordem
            List<PlanoContaOrdemDTO> data = Classificacao();

            // Sends every item's Id and position for the current Layout in one call.
            var result = await _planoContaApiService.PutClassificarAsync(data, Layout);

            if (result.IsSuccess)
            {
                _notificationAppService.ShowToast("Sucesso", result.Message!, EToastLevel.Success);
                // Navigates away only after a successful save; on failure the user stays here with
                // the order still on screen.
                _navigation.NavigateTo("/PlanoConta");
                return;
            }

            _notificationAppService.ShowToast(result.StatusCode.CodeInTitle() ?? "",
            result.Message!, result.StatusCode.CodeInToastLevel());

        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro",
            $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Error);
        }
    }

    /// <summary>
    /// The list box moves do not change the Ordem or OrdemFinanceiro values of the items, so
    /// sorting by them again restores the loaded order. If the load failed, Data is null, OrderBy
    /// throws and the catch shows an error toast.
    /// </summary>
    private void BtReiniciarClick()
    {
        try
        {
            Data = Layout == "E,A"
                ? Data.OrderBy(x => x.Ordem).ToList()
                : Data.OrderBy(x => x.OrdemFinanceiro).ToList();
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro",
            $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtReiniciarClick", EToastLevel.Error);
        }
    }
}
