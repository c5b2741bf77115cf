/*
 * Lets users with the Admin or Config role reorder the account groups of one layout by drag and
 * drop or toolbar buttons, then save the new order. OnInitializedAsync fetches the groups through
 * the API service and sorts them by the stored order field that matches the route's Layout. The
 * hand-written render tree shows them in a Syncfusion list box and captures that instance in
 * ListBox. Salvar reads the list box's current order, numbers it from 1 and sends it with the same
 * Layout. Reiniciar re-sorts Data by the stored order, and Cancelar goes back without saving.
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

namespace Pelrifen.UI.Web.Pages.Configuracoes.GrupoConta
{
    [Authorize(Roles = "Admin, Config")]
    [Route("/GrupoConta/Classificar/{Layout}")]
    public class Classificar : ComponentBase
    {
        /// <summary>
        /// Set by the component reference capture during rendering. Classificacao reads the user's
        /// current order from it, so it is only usable after the list box has rendered.
        /// </summary>
        private SfListBox<string[], GrupoContaOutputDTO> ListBox;
        /// <summary>
        /// Passed to the ProgressBar's Exibir attribute and read on each render; it is true while
        /// the initial load is pending.
        /// </summary>
        private bool progressBar = false;
        /// <summary>
        /// Route segment. "E,A" selects sorting by Ordem and any other value selects
        /// OrdemFinanceiro; it is passed unchanged to both API calls.
        /// </summary>
        [Parameter] public string Layout { get; set; } = default!;
        [Inject] private IGrupoContaApiService _grupoContaApiService { get; set; } = default!;
        [Inject] private NotificationAppService _notificationAppService { get; set; } = default!;
        [Inject] private NavigationManager _navigation { get; set; } = default!;
        /// <summary>
        /// Groups as loaded, bound as the list box DataSource. It stays null if the load fails or
        /// throws.
        /// </summary>
        private List<GrupoContaOutputDTO> Data { get; set; }
        /// <summary>
        /// Sequence numbers are fixed literals because Blazor diffs renders by them, so each must
        /// stay unique and tied to its spot when markup is added.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Configurações | Grupo de Contas | <b>Classificar</b></span></div>");
            builder.OpenComponent<ProgressBar>(1);
            builder.AddAttribute(2, "Exibir", progressBar);
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container mt-3");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "col-12");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card");
            builder.AddMarkupContent(11, "<div class=\"card-header\">Ordem</div>");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "card-body");
            builder.OpenComponent<SfListBox<string[], GrupoContaOutputDTO>>(14);
            // Data can still be null here, because Blazor renders while OnInitializedAsync awaits
            // the API call.
            builder.AddAttribute(15, "DataSource", (IEnumerable<GrupoContaOutputDTO>)Data);
            builder.AddAttribute(16, "Scope", "combined-list");
            builder.AddAttribute(17, "AllowDragAndDrop", true);
            builder.AddAttribute(18, "Height", "350px");
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(listBuilder =>
            {
                listBuilder.OpenComponent<ListBoxToolbarSettings>(20);
                // Toolbar moves the selected item up or down, as an alternative to dragging.
                listBuilder.AddAttribute(21, "Items", new string[] { "MoveUp", "MoveDown" });
                listBuilder.CloseComponent();
                listBuilder.OpenComponent<ListBoxFieldSettings>(22);
                // Items display Descricao and use Id as their value.
                listBuilder.AddAttribute(23, "Text", "Descricao");
                listBuilder.AddAttribute(24, "Value", "Id");
                listBuilder.CloseComponent();
                listBuilder.OpenComponent<ListBoxTemplates<GrupoContaOutputDTO>>(25);
                listBuilder.AddAttribute(26, "NoRecordsTemplate", (RenderFragment)(emptyBuilder =>
                {
                    emptyBuilder.AddMarkupContent(27, "<div class=\"grid-no-data\">Não há dados para exibir</div>");
                }));
                // Each item shows a layout icon and a group-type icon, whose classes come from
                // MarkupHtml, followed by the description.
                listBuilder.AddAttribute(28, "ItemTemplate", (RenderFragment<GrupoContaOutputDTO>)(context => itemBuilder =>
                {
                    itemBuilder.OpenElement(29, "span");
                    itemBuilder.AddAttribute(30, "class", MarkupHtml.LayoutIcon(context.Layout).ToString() + " me-2");
                    itemBuilder.CloseElement();
                    itemBuilder.OpenElement(31, "span");
                    itemBuilder.AddAttribute(32, "class", MarkupHtml.TipoGrupoIcon(context.Tipo).ToString() + " me-2");
                    itemBuilder.CloseElement();
                    itemBuilder.OpenElement(33, "span");
                    itemBuilder.AddContent(34, context.Descricao);
                    itemBuilder.CloseElement();
                }));
                listBuilder.CloseComponent();
            }));
            // Keeps the rendered instance so the save can ask for the order the user left on
            // screen rather than the order in Data.
            builder.AddComponentReferenceCapture(35, value => ListBox = (SfListBox<string[], GrupoContaOutputDTO>)value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "col-12 mt-2 mb-2");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "card");
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "card-footer");
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "row row-cols-auto d-flex flex-row-reverse");
            builder.OpenElement(44, "div");

            builder.OpenComponent<SfButton>(45);
            builder.AddAttribute(46, "CssClass", "e-primary");
            builder.AddAttribute(47, "IconCss", "icon-btn icon-btn-salvar");
            // The handler is async, so it is wrapped as Func<Task>; passing this as receiver makes
            // the component re-render once the handler completes.
            builder.AddAttribute(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(BtSalvarClick)));
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(50, "Salvar")));
            builder.CloseComponent();

            builder.OpenComponent<SfButton>(51);
            builder.AddAttribute(52, "CssClass", "e-secundary");
            builder.AddAttribute(53, "IconCss", "icon-btn icon-btn-reiniciar");
            builder.AddAttribute(54, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(BtReiniciarClick)));
            builder.AddAttribute(55, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(56, "Reiniciar")));
            builder.CloseComponent();

            builder.OpenComponent<SfButton>(57);
            builder.AddAttribute(58, "CssClass", "e-secundary");
            builder.AddAttribute(59, "IconCss", "icon-btn icon-btn-cancelar");
            // Client-side navigation back to the group list, with no forced reload and no history
            // replacement. Nothing is sent to the API.
            builder.AddAttribute(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => _navigation.NavigateTo("/GrupoConta", false, false))));
            builder.AddAttribute(61, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(62, "Cancelar")));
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
                // Set before the first await so the render that happens while the call is pending
                // shows the bar.
                progressBar = true;
                var result = await _grupoContaApiService.GetAsync("A", Layout);
                if (result.IsSuccess)
                {
                    // For example, with Layout "E,A" and items whose Ordem values are 3, 1, 2, the
                    // list becomes the items with Ordem 1, 2, 3. Any other Layout sorts by
                    // OrdemFinanceiro instead.
                    Data = Layout == "E,A" ? result.Value.OrderBy(x => x.Ordem).ToList() : result.Value.OrderBy(x => x.OrdemFinanceiro).ToList();
                }
                else
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(result.StatusCode) ?? "", result.Message, Conversion.CodeInToastLevel(result.StatusCode));
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                // Cleared in finally so the bar hides whether the load succeeded, returned an
                // error or threw.
                progressBar = false;
            }
        }
        /// <summary>
        /// Turns the on-screen order into consecutive positions starting at 1. For example, Ids
        /// shown as 7, 3, 5 become {7,1}, {3,2}, {5,3}.
        /// </summary>
        private List<GrupoContaOrdemDTO> Classificacao()
        {
            int Sequencia = 1;
            var returnValue = new List<GrupoContaOrdemDTO>();
            foreach (var item in ListBox.GetDataList())
                returnValue.Add(new GrupoContaOrdemDTO { Id = item.Id, Sequencia = Sequencia++ });
            return returnValue;
        }
        private async Task BtSalvarClick()
        {
            try
            {
                var _data = this.Classificacao();
                // The same Layout used for loading tells the API which order field these sequences
                // belong to.
                var result = await _grupoContaApiService.PutClassificarAsync(_data, Layout);
                if (result.IsSuccess)
                {
                    _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.Success);
                    // The user leaves the page only after a successful save. On an error the page
                    // stays, with its reordering intact.
                    _navigation.NavigateTo("/GrupoConta", false, false);
                }
                else
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(result.StatusCode) ?? "", result.Message, Conversion.CodeInToastLevel(result.StatusCode));
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Error);
            }
        }
        private void BtReiniciarClick()
        {
            try
            {
                // Rebuilding Data from the stored order fields gives the list box a new source in
                // the loaded order. If the load failed, Data is null, so OrderBy throws
                // ArgumentNullException and the catch below shows it as a toast.
                Data = Layout == "E,A" ? Data.OrderBy(x => x.Ordem).ToList() : Data.OrderBy(x => x.OrdemFinanceiro).ToList();
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtReiniciarClick", EToastLevel.Error);
            }
        }
    }
}
