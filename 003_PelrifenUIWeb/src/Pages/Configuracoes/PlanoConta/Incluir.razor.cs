/*
 * Builds, through a hand-written render tree, a form for creating a PlanoConta record and posting
 * it through IPlanoContaApiService. OnInitializedAsync fills the static dropdown lists and loads
 * account groups, synthetic accounts and output types from three API services. Before each
 * re-render, ShouldRender works out which fields are enabled, clears model fields that do not fit
 * the chosen Tipo, Fluxo and Layout, and filters the two combo lists by Layout. Saving runs
 * ValidarCustom, which adds rules the data annotations cannot express and checks tags against
 * stored ones, then posts and either partly resets the form or returns to the list. The
 * progressBar flag is shared by the progress indicator and the save buttons.
 */
using System.Linq.Expressions;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace Pelrifen.UI.Web.Pages.Configuracoes.PlanoConta
{
    /// <summary>
    /// Only users in the Admin or Config role can reach this routable component, and its markup
    /// comes entirely from BuildRenderTree.
    /// </summary>
    [Authorize(Roles = "Admin, Config")]
    [Route("/PlanoConta/Incluir")]
    public class Incluir : ComponentBase
    {
        /// <summary>
        /// These are API clients for output types, PlanoConta records and account groups; each
        /// response carries IsSuccess, Value, StatusCode and Message, and this page turns a failure
        /// into a toast.
        /// </summary>
        [Inject]
        private ITipoSaidaApiService _tipoSaidaApiService { get; set; }
        [Inject]
        private IPlanoContaApiService _planoContaApiService { get; set; }
        [Inject]
        private IGrupoContaApiService _grupoContaApiService { get; set; }
        [Inject]
        private NotificationAppService _notificationAppService { get; set; }
        /// <summary>
        /// Used after a save and by the Cancel button to return to /PlanoConta.
        /// </summary>
        [Inject]
        private NavigationManager _navigation { get; set; }

        /// <summary>
        /// Wraps planoConta so that the EditForm, the DataAnnotationsValidator and Validate() in
        /// ValidarCustom all track the same model; it is replaced after a 'Salvar e Continuar' save
        /// to drop the previous field state.
        /// </summary>
        private EditContext EditFormContext { get; set; }
        /// <summary>
        /// True while data loads or a save runs; once rendered, it shows the ProgressBar and
        /// disables both save buttons.
        /// </summary>
        private bool progressBar = false;

        /// <summary>
        /// Static option lists from PlanoContaAuxiliaryData for the four string dropdowns, filled
        /// once in OnInitializedAsync.
        /// </summary>
        private IEnumerable<PlanoContaAuxiliaryData> DataTipo { get; set; }
        private IEnumerable<PlanoContaAuxiliaryData> DataFluxo { get; set; }
        private IEnumerable<PlanoContaAuxiliaryData> DataEntrada { get; set; }
        private IEnumerable<PlanoContaAuxiliaryData> DataLayout { get; set; }
        /// <summary>
        /// Holds the selected tag strings from the multi-select; they are bound here rather than to
        /// planoConta and are copied into planoConta.Tag only when ValidarCustom succeeds.
        /// </summary>
        private string[] TagValues { get; set; }
        /// <summary>
        /// DataSourceGrupoConta keeps the full list returned by the API, while DataGrupoConta is
        /// the Layout-filtered view that ShouldRender rebuilds and the combo box shows; the two
        /// synthetic account lists below follow the same split.
        /// </summary>
        private IEnumerable<GrupoContaListaOutputDTO> DataGrupoConta { get; set; }
        private IEnumerable<GrupoContaListaOutputDTO> DataSourceGrupoConta { get; set; }

        private IEnumerable<PlanoContaListaOutputDTO> DataContaSintetica { get; set; }
        private IEnumerable<PlanoContaListaOutputDTO> DataSourceContaSintetica { get; set; }
        /// <summary>
        /// Output types offered as tag suggestions; their Descricao is both the shown text and the
        /// selected value.
        /// </summary>
        private IEnumerable<TipoSaidaOutputDTO> DataTipoSaida { get; set; }

        /// <summary>
        /// Starts disabled and is enabled by ShouldRender only when Fluxo is E and Tipo is S.
        /// </summary>
        private bool baseCalculoDisabled = true;

        /// <summary>
        /// Both start false, so the KPI, group, synthetic account and tag inputs stay disabled
        /// until a Tipo of S or A is chosen; ShouldRender sets them from Tipo.
        /// </summary>
        private bool tipoAnalitico = false;
        private bool tipoSintetico = false;

        /// <summary>
        /// The single model instance that every input writes into and that gets posted; after
        /// 'Salvar e Continuar' it is partly cleared, not replaced.
        /// </summary>
        private Pelrifen.Domain.Entities.PlanoConta planoConta = new Pelrifen.Domain.Entities.PlanoConta();

        /// <summary>
        /// Set through a component reference capture when the form renders, so it is null before
        /// the first render; calls on it use ?. for that case.
        /// </summary>
        private CustomValidation customValidation;

        /// <summary>
        /// Renders the breadcrumb, the progress bar bound to progressBar and an EditForm bound to
        /// EditFormContext; the form's child content ignores its EditContext argument and delegates
        /// to RenderFormulario. Sequence numbers are fixed per call site so the renderer can match
        /// frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Configurações | Plano de Contas | <b>Incluir</b></span></div>\n\n");
            builder.OpenComponent<ProgressBar>(1);
            builder.AddComponentParameter(2, "Exibir", progressBar);
            builder.CloseComponent();
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container mt-3");
            builder.OpenComponent<EditForm>(5);
            builder.AddComponentParameter(6, "EditContext", EditFormContext);
            builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormulario));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits the form body: validators, a card with every input, then a card with the buttons.
        /// Each input passes Value, ValueChanged and ValueExpression, so edits land in planoConta
        /// or TagValues and the ValidationMessage for the same expression shows its errors. Each
        /// RenderValidationMessage call uses two sequence numbers, so the number after it is
        /// skipped: the call with 26 also uses 27, and the next element opens at 28.
        /// </summary>
        private void RenderFormulario(RenderTreeBuilder builder)
        {
            // CustomValidation receives the errors that ValidarCustom builds, while
            // DataAnnotationsValidator supplies the attribute rules that
            // EditFormContext.Validate() checks.
            builder.OpenComponent<CustomValidation>(0);
            builder.AddComponentReferenceCapture(1, valor => customValidation = (CustomValidation)valor);
            builder.CloseComponent();
            builder.OpenComponent<DataAnnotationsValidator>(2);
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "row");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-md-12");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card");
            builder.AddMarkupContent(9, "<div class=\"card-header\">\n                        Dados\n                    </div>\n                    ");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-body");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "row");

            // Each dropdown is wrapped in its own region, so its inner sequence numbers restart at
            // zero and only the region number given here must be unique in this method.
            RenderDropDownAuxiliar(builder, 14, "col-12 col-lg-4", DataTipo, "Tipo:*", planoConta.Tipo, valor => planoConta.Tipo = valor, () => planoConta.Tipo);
            RenderDropDownAuxiliar(builder, 15, "col-12 col-lg-4", DataFluxo, "Fluxo:*", planoConta.Fluxo, valor => planoConta.Fluxo = valor, () => planoConta.Fluxo);
            RenderDropDownAuxiliar(builder, 16, "col-12 col-lg-4", DataEntrada, "Entrada:*", planoConta.Entrada, valor => planoConta.Entrada = valor, () => planoConta.Entrada);

            //Descrição
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "col-12 mt-2");
            builder.OpenComponent<SfTextBox>(19);
            builder.AddComponentParameter(20, "Type", InputType.Text);
            builder.AddComponentParameter(21, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(22, "Placeholder", "Descrição:*");
            builder.AddComponentParameter(23, "Value", planoConta.Descricao);
            builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => planoConta.Descricao = valor));
            builder.AddComponentParameter(25, "ValueExpression", (Expression<Func<string>>)(() => planoConta.Descricao));
            builder.CloseComponent();
            RenderValidationMessage(builder, 26, () => planoConta.Descricao);
            builder.CloseElement();

            //KPI
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "col-12 col-lg-6 mt-2");
            // Enabled only for Tipo S. Min, Max and StrictMode bound the value to -100 through 100
            // with two decimals, and ShouldRender forces it back to 0 for Tipo A or Layout F.
            builder.OpenComponent<SfNumericTextBox<decimal>>(30);
            builder.AddComponentParameter(31, "Decimals", (int?)2);
            builder.AddComponentParameter(32, "StrictMode", true);
            builder.AddComponentParameter(33, "Min", -100m);
            builder.AddComponentParameter(34, "Max", 100m);
            builder.AddComponentParameter(35, "Format", "n2");
            builder.AddComponentParameter(36, "Enabled", tipoSintetico);
            builder.AddComponentParameter(37, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(38, "Placeholder", "% KPI:");
            builder.AddComponentParameter(39, "Value", planoConta.Kpi);
            builder.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<decimal>(this, valor => planoConta.Kpi = valor));
            builder.AddComponentParameter(41, "ValueExpression", (Expression<Func<decimal>>)(() => planoConta.Kpi));
            builder.CloseComponent();
            RenderValidationMessage(builder, 42, () => planoConta.Kpi);
            builder.CloseElement();

            RenderDropDownAuxiliar(builder, 44, "col-12 col-lg-6 mt-2", DataLayout, "Layout:*", planoConta.Layout, valor => planoConta.Layout = valor, () => planoConta.Layout);

            //Grupo de Conta
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "col-12 col-lg-6 mt-2");
            // Lists DataGrupoConta, the Layout-filtered list, and stores the chosen item's Id in
            // GrupoContaId; it is enabled only for Tipo S, where ValidarCustom requires a value.
            builder.OpenComponent<SfComboBox<int?, GrupoContaListaOutputDTO>>(47);
            builder.AddComponentParameter(48, "DataSource", DataGrupoConta);
            builder.AddComponentParameter(49, "Enabled", tipoSintetico);
            builder.AddComponentParameter(50, "CssClass", "e-multi-column");
            builder.AddComponentParameter(51, "AllowFiltering", true);
            builder.AddComponentParameter(52, "PopupHeight", "300px");
            builder.AddComponentParameter(53, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(54, "Placeholder", "Grupo de Conta:*");
            builder.AddComponentParameter(55, "Value", planoConta.GrupoContaId);
            builder.AddComponentParameter(56, "ValueChanged", EventCallback.Factory.Create<int?>(this, valor => planoConta.GrupoContaId = valor));
            builder.AddComponentParameter(57, "ValueExpression", (Expression<Func<int?>>)(() => planoConta.GrupoContaId));
            // The templates draw each row as a small table holding a status icon, a layout icon
            // and the description under a matching header; ComboBoxFieldSettings maps Descricao to
            // the text and Id to the value.
            builder.AddAttribute(58, "ChildContent", (RenderFragment)(conteudo =>
            {
                conteudo.OpenComponent<ComboBoxTemplates<GrupoContaListaOutputDTO>>(0);
                conteudo.AddAttribute(1, "HeaderTemplate", (RenderFragment)(cabecalho =>
                    cabecalho.AddMarkupContent(0, "<table><tr><th>Status</th><th>Layout</th><th>Descrição</th></tr></table>")));
                conteudo.AddAttribute(2, "ItemTemplate", (RenderFragment<GrupoContaListaOutputDTO>)(grupoContaContext => linha =>
                {
                    linha.OpenElement(0, "table");
                    linha.OpenElement(1, "tbody");
                    linha.OpenElement(2, "tr");
                    linha.OpenElement(3, "td");
                    linha.AddContent(4, MarkupHtml.StatusIcon(grupoContaContext.Status));
                    linha.CloseElement();
                    linha.OpenElement(5, "td");
                    linha.AddContent(6, MarkupHtml.LayoutIcon(grupoContaContext.Layout));
                    linha.CloseElement();
                    linha.OpenElement(7, "td");
                    linha.AddContent(8, grupoContaContext.Descricao);
                    linha.CloseElement();
                    linha.CloseElement();
                    linha.CloseElement();
                    linha.CloseElement();
                }));
                conteudo.CloseComponent();
                conteudo.OpenComponent<ComboBoxFieldSettings>(3);
                conteudo.AddComponentParameter(4, "Text", "Descricao");
                conteudo.AddComponentParameter(5, "Value", "Id");
                conteudo.CloseComponent();
            }));
            builder.CloseComponent();
            RenderValidationMessage(builder, 59, () => planoConta.GrupoContaId);
            builder.CloseElement();

            //Conta Sintética
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "col-12 col-lg-6 mt-2");
            // Built like the group combo, but fed by DataContaSintetica and enabled only for Tipo
            // A, where ValidarCustom requires ContaSinteticoId.
            builder.OpenComponent<SfComboBox<int?, PlanoContaListaOutputDTO>>(63);
            builder.AddComponentParameter(64, "DataSource", DataContaSintetica);
            builder.AddComponentParameter(65, "Enabled", tipoAnalitico);
            builder.AddComponentParameter(66, "CssClass", "e-multi-column");
            builder.AddComponentParameter(67, "AllowFiltering", true);
            builder.AddComponentParameter(68, "PopupHeight", "300px");
            builder.AddComponentParameter(69, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(70, "Placeholder", "Conta Sintética:*");
            builder.AddComponentParameter(71, "Value", planoConta.ContaSinteticoId);
            builder.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<int?>(this, valor => planoConta.ContaSinteticoId = valor));
            builder.AddComponentParameter(73, "ValueExpression", (Expression<Func<int?>>)(() => planoConta.ContaSinteticoId));
            builder.AddAttribute(74, "ChildContent", (RenderFragment)(conteudo =>
            {
                conteudo.OpenComponent<ComboBoxTemplates<PlanoContaListaOutputDTO>>(0);
                conteudo.AddAttribute(1, "HeaderTemplate", (RenderFragment)(cabecalho =>
                    cabecalho.AddMarkupContent(0, "<table><tr><th>Status</th><th>Layout</th><th>Descrição</th></tr></table>")));
                conteudo.AddAttribute(2, "ItemTemplate", (RenderFragment<PlanoContaListaOutputDTO>)(contaSinteticaContext => linha =>
                {
                    linha.OpenElement(0, "table");
                    linha.OpenElement(1, "tbody");
                    linha.OpenElement(2, "tr");
                    linha.OpenElement(3, "td");
                    linha.AddContent(4, MarkupHtml.StatusIcon(contaSinteticaContext.Status));
                    linha.CloseElement();
                    linha.OpenElement(5, "td");
                    linha.AddContent(6, MarkupHtml.LayoutIcon(contaSinteticaContext.Layout));
                    linha.CloseElement();
                    linha.OpenElement(7, "td");
                    linha.AddContent(8, contaSinteticaContext.Descricao);
                    linha.CloseElement();
                    linha.CloseElement();
                    linha.CloseElement();
                    linha.CloseElement();
                }));
                conteudo.CloseComponent();
                conteudo.OpenComponent<ComboBoxFieldSettings>(3);
                conteudo.AddComponentParameter(4, "Text", "Descricao");
                conteudo.AddComponentParameter(5, "Value", "Id");
                conteudo.CloseComponent();
            }));
            builder.CloseComponent();
            RenderValidationMessage(builder, 75, () => planoConta.ContaSinteticoId);
            builder.CloseElement();

            //Tags de integração
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "col-12 mt-2");
            // Edits TagValues, not the model. AllowCustomValue lets the user type tags absent from
            // DataTipoSaida, and both text and value come from Descricao, so the array holds plain
            // tag strings.
            builder.OpenComponent<SfMultiSelect<string[], TipoSaidaOutputDTO>>(79);
            builder.AddComponentParameter(80, "DataSource", DataTipoSaida);
            builder.AddComponentParameter(81, "Enabled", tipoAnalitico);
            builder.AddComponentParameter(82, "AllowCustomValue", true);
            builder.AddComponentParameter(83, "Mode", VisualMode.Box);
            builder.AddComponentParameter(84, "DelimiterChar", ",");
            builder.AddComponentParameter(85, "IgnoreCase", true);
            builder.AddComponentParameter(86, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(87, "Placeholder", "Tag: (integração)");
            builder.AddComponentParameter(88, "Value", TagValues);
            builder.AddComponentParameter(89, "ValueChanged", EventCallback.Factory.Create<string[]>(this, valor => TagValues = valor));
            builder.AddComponentParameter(90, "ValueExpression", (Expression<Func<string[]>>)(() => TagValues));
            builder.AddAttribute(91, "ChildContent", (RenderFragment)(campos =>
            {
                campos.OpenComponent<MultiSelectFieldSettings>(0);
                campos.AddComponentParameter(1, "Text", "Descricao");
                campos.AddComponentParameter(2, "Value", "Descricao");
                campos.CloseComponent();
            }));
            builder.CloseComponent();
            // The message follows planoConta.Tag because ValidarCustom files both tag errors under
            // the key Tag.
            RenderValidationMessage(builder, 92, () => planoConta.Tag);
            builder.CloseElement();

            //Base de Cálculo
            builder.OpenElement(94, "div");
            builder.AddAttribute(95, "class", "col-12 mt-2");
            // This nullable bool checkbox stays disabled unless ShouldRender cleared
            // baseCalculoDisabled; ShouldRender also resets BaseCalculo to false when Fluxo is S
            // or Tipo is A.
            builder.OpenComponent<SfCheckBox<bool?>>(96);
            builder.AddComponentParameter(97, "Disabled", baseCalculoDisabled);
            builder.AddComponentParameter(98, "Label", "Base de Cálculo?");
            builder.AddComponentParameter(99, "LabelPosition", Syncfusion.Blazor.Buttons.LabelPosition.Before);
            builder.AddComponentParameter(100, "Checked", planoConta.BaseCalculo);
            builder.AddComponentParameter(101, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, valor => planoConta.BaseCalculo = valor));
            builder.AddComponentParameter(102, "CheckedExpression", (Expression<Func<bool?>>)(() => planoConta.BaseCalculo));
            builder.CloseComponent();
            builder.CloseElement();

            // These four closes end the inner row, card body, card and column. The outer row
            // opened at the top stays open, so the buttons column sits inside it, and the last
            // close at the end of the method ends it.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            //Botões
            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "col-md-12 mt-2 mb-2");
            builder.OpenElement(105, "div");
            builder.AddAttribute(106, "class", "card");
            builder.OpenElement(107, "div");
            builder.AddAttribute(108, "class", "card-footer");
            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "row row-cols-auto d-flex flex-row-reverse");
            builder.OpenElement(111, "div");

            // Both save buttons call BtSalvarClick. Only the argument 'continuar' keeps the user
            // on this page after a successful post; any other value, such as the empty string
            // below, returns to the list.
            builder.OpenComponent<SfButton>(112);
            builder.AddComponentParameter(113, "type", "button");
            builder.AddComponentParameter(114, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Func<Task>)(() => BtSalvarClick("continuar"))));
            builder.AddComponentParameter(115, "CssClass", "e-primary e-outline");
            builder.AddComponentParameter(116, "IconCss", "icon-btn icon-btn-salvar-continuar");
            builder.AddComponentParameter(117, "Disabled", progressBar);
            builder.AddAttribute(118, "ChildContent", (RenderFragment)(conteudo => conteudo.AddContent(0, "Salvar e Continuar")));
            builder.CloseComponent();

            builder.OpenComponent<SfButton>(119);
            builder.AddComponentParameter(120, "type", "button");
            builder.AddComponentParameter(121, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Func<Task>)(() => BtSalvarClick(""))));
            builder.AddComponentParameter(122, "CssClass", "e-primary");
            builder.AddComponentParameter(123, "IconCss", "icon-btn icon-btn-salvar");
            builder.AddComponentParameter(124, "Disabled", progressBar);
            builder.AddAttribute(125, "ChildContent", (RenderFragment)(conteudo => conteudo.AddContent(0, "Salvar")));
            builder.CloseComponent();

            builder.OpenComponent<SfButton>(126);
            builder.AddComponentParameter(127, "type", "button");
            builder.AddComponentParameter(128, "CssClass", "e-secundary");
            builder.AddComponentParameter(129, "IconCss", "icon-btn icon-btn-cancelar");
            // Cancel returns to the list without saving, and forceLoad false keeps the navigation
            // inside the client-side router.
            builder.AddComponentParameter(130, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Action)(() => _navigation.NavigateTo("/PlanoConta", false))));
            builder.AddAttribute(131, "ChildContent", (RenderFragment)(conteudo => conteudo.AddContent(0, "Cancelar")));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one string-valued SfDropDownList over a PlanoContaAuxiliaryData list, plus its
        /// validation message, inside a region so that several calls can reuse the inner sequence
        /// numbers. Callers pass the current value, a setter that the ValueChanged callback
        /// invokes, and the expression that names the model field for both the dropdown and the
        /// ValidationMessage. Items show Descricao, store Id and take their icon class from the
        /// Image property.
        /// </summary>
        private void RenderDropDownAuxiliar(RenderTreeBuilder builder, int sequence, string cssColuna, IEnumerable<PlanoContaAuxiliaryData> dados, string placeholder, string valor, Action<string> alterarValor, Expression<Func<string>> expressao)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssColuna);
            builder.OpenComponent<SfDropDownList<string, PlanoContaAuxiliaryData>>(2);
            builder.AddComponentParameter(3, "PopupHeight", "230px");
            builder.AddComponentParameter(4, "DataSource", dados);
            builder.AddComponentParameter(5, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(6, "Placeholder", placeholder);
            builder.AddComponentParameter(7, "Value", valor);
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, alterarValor));
            builder.AddComponentParameter(9, "ValueExpression", expressao);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(campos =>
            {
                campos.OpenComponent<DropDownListFieldSettings>(0);
                campos.AddComponentParameter(1, "Text", "Descricao");
                campos.AddComponentParameter(2, "Value", "Id");
                campos.AddComponentParameter(3, "IconCss", "Image");
                campos.CloseComponent();
            }));
            builder.CloseComponent();
            RenderValidationMessage(builder, 11, expressao);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds a ValidationMessage for the field named by the expression; it consumes sequence and
        /// sequence + 1, so callers must leave the following number free.
        /// </summary>
        private static void RenderValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> expressao)
        {
            builder.OpenComponent<ValidationMessage<TValue>>(sequence);
            builder.AddComponentParameter(sequence + 1, "For", expressao);
            builder.CloseComponent();
        }

        /// <summary>
        /// Binds the EditContext before the first render so that EditForm has a context, fills the
        /// static lists, then awaits the three API calls one after another with fixed filter
        /// arguments. A failed response only shows a toast and leaves its source list unset, so the
        /// page still opens; an exception shows a single toast naming this event. The finally block
        /// clears progressBar in every case, and the render after completion shows the loaded data.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                EditFormContext = new EditContext(planoConta);
                progressBar = true;

                DataTipo = PlanoContaAuxiliaryData.Tipo();
                DataFluxo = PlanoContaAuxiliaryData.Fluxo();
                DataEntrada = PlanoContaAuxiliaryData.Entrada();
                DataLayout = PlanoContaAuxiliaryData.Layout();

                //Grupo de Conta
                var responseGrupoConta = await _grupoContaApiService.GetAsync("A", "E,F,A", "A,O,T");
                if (responseGrupoConta.IsSuccess)
                {
                    DataSourceGrupoConta = responseGrupoConta.Value;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {responseGrupoConta.StatusCode}", responseGrupoConta.Message, Conversion.CodeInToastLevel(responseGrupoConta.StatusCode));
                }
                //Conta Sintética
                var response = await _planoContaApiService.GetAsync("A", "S", "E,F,A");
                if (response.IsSuccess)
                {
                    DataSourceContaSintetica = response.Value;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {response.StatusCode}", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                }
                //Tipo Saida - Integração
                var responseTipoSaida = await _tipoSaidaApiService.GetAsync("A");
                if (responseTipoSaida.IsSuccess)
                {
                    DataTipoSaida = responseTipoSaida.Value;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {responseTipoSaida.StatusCode}", responseTipoSaida.Message, Conversion.CodeInToastLevel(responseTipoSaida.StatusCode));
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }
        /// <summary>
        /// Runs whenever a re-render is requested, so every edit re-derives the enabled flags and
        /// resets fields that do not fit the current choices before the markup is rebuilt. Blazor
        /// skips it for the first render, so the filtered combo lists stay null until a later
        /// render with Layout E, F or A.
        /// </summary>
        protected override bool ShouldRender()
        {
            // For Tipo S, the KPI and group are enabled, and the model's synthetic account and tag
            // fields are cleared because only Tipo A can edit them.
            if (planoConta.Tipo == "S")
            {
                tipoSintetico = true;
                tipoAnalitico = false;
                planoConta.ContaSinteticoId = null;
                planoConta.TagId = null;
                planoConta.Tag = null;
            }
            else if (planoConta.Tipo == "A")
            {
                // For Tipo A it is the reverse: synthetic account and tags are enabled, while KPI,
                // group and base de cálculo are reset and disabled.
                tipoSintetico = false;
                tipoAnalitico = true;
                baseCalculoDisabled = true;
                planoConta.Kpi = 0;
                planoConta.GrupoContaId = null;
                planoConta.BaseCalculo = false;
            }
            // Base de cálculo is offered only for Fluxo E with Tipo S. For example, Tipo A with
            // Fluxo E keeps it disabled, because the Tipo A branch set the flag and neither Fluxo
            // branch clears it. Fluxo S disables and unchecks it, and any other Fluxo leaves the
            // flag as it was.
            if (planoConta.Fluxo == "E" && planoConta.Tipo == "S")
            {
                baseCalculoDisabled = false;
            }
            else if (planoConta.Fluxo == "S")
            {
                baseCalculoDisabled = true;
                planoConta.BaseCalculo = false;
            }

            // The combos keep only entries whose Layout text occurs inside the allowed string, so
            // for Layout E an entry with Layout A or E stays and one with F is dropped. Layout F
            // also zeroes the KPI, Layout A keeps only exact A matches, and any other Layout
            // leaves both lists unchanged.
            if (planoConta.Layout == "E")
            {
                DataGrupoConta = DataSourceGrupoConta.Where(x => "E,A".Contains(x.Layout)).ToList();
                DataContaSintetica = DataSourceContaSintetica.Where(x => "E,A".Contains(x.Layout)).ToList();
            }
            else if (planoConta.Layout == "F")
            {
                DataGrupoConta = DataSourceGrupoConta.Where(x => "F,A".Contains(x.Layout)).ToList();
                DataContaSintetica = DataSourceContaSintetica.Where(x => "F,A".Contains(x.Layout)).ToList();
                planoConta.Kpi = 0;
            }
            else if (planoConta.Layout == "A")
            {
                DataGrupoConta = DataSourceGrupoConta.Where(x => x.Layout == "A");
                DataContaSintetica = DataSourceContaSintetica.Where(x => x.Layout == "A");
            }
            return base.ShouldRender();
        }
        /// <summary>
        /// Collects errors that depend on Tipo and on the tags into a field-keyed dictionary, asks
        /// the API for tags already stored under the current Layout, then runs the data-annotation
        /// validation. Returns true only when annotations pass and no custom error was found, and
        /// only then writes TagValues into planoConta.Tag. Any exception becomes a toast and a
        /// false result.
        /// </summary>
        private async Task<bool> ValidarCustom()
        {
            try
            {
                // Clearing first removes messages left from an earlier attempt.
                customValidation?.ClearErrors();

                Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

                if (planoConta.Tipo == "S")
                {
                    if (planoConta.GrupoContaId == null)
                    {
                        errors.Add(nameof(planoConta.GrupoContaId), new List<string> { "Informe o Grupo de Conta." });
                    }
                }

                if (planoConta.Tipo == "A")
                {
                    if (planoConta.ContaSinteticoId == null)
                    {
                        errors.Add(nameof(planoConta.ContaSinteticoId), new List<string> { "Informe a Conta Sintética." });
                    }
                }

                // The length counts the tags joined with one separator each, the same form later
                // stored in Tag; three 10-character tags give 32 characters, far below the 8000
                // limit.
                if (TagValues != null && string.Join(";", TagValues).Length > 8000)
                {
                    errors.Add(nameof(planoConta.Tag), new List<string> { "Limite máximo de 8000 caracteres." });
                }

                //Buscando as Tags cadastradas para analisar se há alguma duplicada
                if (TagValues != null)
                {
                    //Busca as tags cadastradas conforme o Layout
                    var response = await _planoContaApiService.GetAsync(0, planoConta.Layout);
                    // The response's Tag collection holds the tags already stored for this Layout.
                    // They are compared with the selections using case-sensitive equality, and
                    // only the first clash is reported. A failed lookup shows a toast but adds no
                    // error, so the save can still go ahead.
                    if (response.IsSuccess)
                    {
                        if (TagValues != null)
                        {
                            var listTagDuplicado = response.Value.Tag.Where(x => TagValues.Contains(x)).ToList();
                            if (listTagDuplicado.Count > 0)
                            {
                                errors.Add("Tag", new List<string> { $"A Tag {listTagDuplicado[0]} já existe." });
                            }
                        }
                    }
                    else
                    {
                        _notificationAppService.ShowToast($"Status Code: {response.StatusCode}", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                    }
                }

                // An annotation failure returns false before the custom errors are shown, so those
                // errors appear only after the annotated fields pass.
                if (!EditFormContext.Validate())
                {
                    return false;
                }

                if (errors.Any())
                {
                    customValidation?.DisplayErrors(errors);
                }
                else
                {
                    // Tags are joined with commas and the commas then replaced with semicolons, so
                    // ['X', 'Y'] becomes 'X;Y'. With no tags selected, Tag keeps its current
                    // value, which ShouldRender sets to null for Tipo S.
                    if (TagValues != null && TagValues.Count() > 0)
                    {
                        planoConta.Tag = string.Join(",", TagValues);
                        planoConta.Tag = planoConta.Tag.Replace(",", ";");
                    }
                    return true;
                }
                // Reached only when custom errors were found and displayed.
                return false;
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
                return false;
            }
        }
        /// <summary>
        /// Shows the progress bar, validates, posts planoConta and reports the outcome in a toast.
        /// A failed validation just ends the method with the errors on screen, and a failed post
        /// shows a toast titled from the status code. Because it runs through an EventCallback, the
        /// component re-renders at each await and at the end, so the bar and disabled buttons show
        /// while calls are pending and clear after finally resets progressBar.
        /// </summary>
        private async Task BtSalvarClick(string opcaoSalvar)
        {
            try
            {
                progressBar = true;

                if (await ValidarCustom())
                {
                    var response = await _planoContaApiService.PostAsync(planoConta);
                    if (response.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.Success);
                        // 'Salvar e Continuar' clears only the per-record fields and keeps Tipo,
                        // Fluxo, Entrada, Layout, the group and the synthetic account, so the next
                        // record starts with the same classification. The new EditContext drops
                        // the old modified and validation state, and the return still runs the
                        // finally block.
                        if (opcaoSalvar == "continuar")
                        {
                            //LIMPA OS CAMPOS PRA ACELERAR INSERÇÕES
                            planoConta.Descricao = string.Empty;
                            planoConta.Kpi = 0;
                            planoConta.TagId = string.Empty;
                            planoConta.Tag = string.Empty;
                            planoConta.BaseCalculo = false;
                            EditFormContext = new EditContext(planoConta);
                            return;
                        }
                        // Any other option returns to the list page.
                        _navigation.NavigateTo("/PlanoConta", false);
                    }
                    else
                    {
                        _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                    }
                }
            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }
    }
}
