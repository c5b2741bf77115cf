/*
 * Renders a Blazor form, built by hand on a RenderTreeBuilder, for typing one managerial data
 * record for a store and period given in the route. On initialization it loads the
 * chart-of-accounts list for the combo box, derives the allowed emission-date range from Periodo
 * and pre-fills the record's entry, store and date fields. Every input writes straight into the
 * dadoGerencial model, whose EditContext drives the validation messages. The save buttons run
 * three custom checks, post the model and then either reset the form for another entry or go back
 * in browser history. The progressBar flag is raised during loading and saving to show the
 * progress bar and disable both save buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado.Gerencial
{
    /// <summary>
    /// Only users in either listed role may open the page. The route binds four segments to the
    /// parameters below, and it matches only when Id and LojaId are integers and Periodo parses as
    /// a date.
    /// </summary>
    [Authorize(Roles = "Admin, ApuracaoEditar")]
    [Route("/EntradaDado/Gerencial/Digitar/{Id:int}/{LojaId:int}/{NumeroLoja}/{Periodo:datetime}")]
    public class Digitar : ComponentBase
    {
        /// <summary>
        /// Injected API clients, the toast service and JS runtime; the APIs load the account list
        /// and post the record.
        /// </summary>
        [Inject] private Infrastructure.Services.ApiClient.Interface.IPlanoContaApiService _planoContaApiService { get; set; } = default!;
        [Inject] private Infrastructure.Services.ApiClient.Interface.IEntradaDadoApiService _entradaDadoApiService { get; set; } = default!;
        [Inject] private Pelrifen.UI.Web.AppServices.Services.NotificationAppService _notificationAppService { get; set; } = default!;
        [Inject] private IJSRuntime _js { get; set; } = default!;

        [Parameter]
        public int Id { get; set; }

        [Parameter]
        public int LojaId { get; set; }

        [Parameter]
        public string? NumeroLoja { get; set; }

        [Parameter]
        public DateTime Periodo { get; set; }

        /// <summary>
        /// True while initialization or a save is running. It is passed to the ProgressBar's Exibir
        /// parameter and as Disabled to both save buttons, so a second save cannot be started
        /// mid-request.
        /// </summary>
        private bool progressBar;

        /// <summary>
        /// Captured from the rendered CustomValidation component and null before the first render,
        /// which is why ValidarCustom accesses it with the null-conditional operator.
        /// </summary>
        private CustomValidation? customValidation;

        /// <summary>
        /// Captured combo-box reference that OnFilter uses to apply its own filter query.
        /// </summary>
        private SfComboBox<int?, PlanoContaEntradaDadoOutputDTO> cbPlanoConta { get; set; } = default!;

        /// <summary>
        /// Bounds from Dates.RangeDate(Periodo), used both as the date picker's Min/Max and in the
        /// range check in ValidarCustom.
        /// </summary>
        private DateTime MinDate { get; set; }
        private DateTime MaxDate { get; set; }

        /// <summary>
        /// Wraps dadoGerencial, and it must be recreated whenever dadoGerencial is replaced,
        /// otherwise field state and messages keep pointing at the old object.
        /// </summary>
        private EditContext EditFormContext { get; set; } = default!;

        /// <summary>
        /// Stays unassigned if the account request fails, leaving the combo box with no items.
        /// </summary>
        private IEnumerable<PlanoContaEntradaDadoOutputDTO> DataPlanoConta { get; set; } = default!;

        /// <summary>
        /// The record being edited, and every input's ValueChanged callback assigns directly to one
        /// of its properties.
        /// </summary>
        private Domain.Entities.DadoGerencial dadoGerencial = new();

        /// <summary>
        /// Sequence numbers are constants per call site so the renderer can match nodes between
        /// renders. The breadcrumb shows NumeroLoja and Periodo as a month name and year in the
        /// current culture.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "breadcrumb-page");
            builder.OpenElement(2, "span");
            builder.AddContent(3, "Entrada de Dados | Gerencial | ");
            builder.AddMarkupContent(4, "<b>Digitar</b> | Loja: ");
            builder.OpenElement(5, "b");
            builder.AddContent(6, NumeroLoja);
            builder.CloseElement();
            builder.AddMarkupContent(7, " | Período: ");
            builder.OpenElement(8, "b");
            builder.AddContent(9, Periodo.ToString("MMMM yyyy"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<ProgressBar>(10);
            builder.AddComponentParameter(11, "Exibir", progressBar);
            builder.CloseComponent();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "container mt-3");
            builder.OpenComponent<EditForm>(14);
            builder.AddComponentParameter(15, "EditContext", EditFormContext);
            // The EditContext argument is ignored, and BuildForm reads the component's own fields
            // instead.
            builder.AddAttribute(16, "ChildContent", (RenderFragment<EditContext>)(context => form => BuildForm(form)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Helper blocks get starting sequence numbers spaced far enough apart not to overlap: a
        /// text field uses seq to seq+10 and a numeric field seq to seq+13, so blocks at 40, 60, 80
        /// and so on never collide, and buttons use seq to seq+6 with a spacing of 10.
        /// </summary>
        private void BuildForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CustomValidation>(0);
            builder.AddComponentReferenceCapture(1, reference => customValidation = (CustomValidation)reference);
            builder.CloseComponent();
            builder.OpenComponent<DataAnnotationsValidator>(2);
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "row");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-md-12");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card");
            builder.AddMarkupContent(9, "<div class=\"card-header\">\n                        Dados\n                    </div>");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-body");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "row");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "col-12");
            builder.OpenComponent<SfComboBox<int?, PlanoContaEntradaDadoOutputDTO>>(16);
            builder.AddComponentParameter(17, "DataSource", DataPlanoConta);
            builder.AddComponentParameter(18, "CssClass", "e-multi-column");
            builder.AddComponentParameter(19, "AllowFiltering", true);
            builder.AddComponentParameter(20, "PopupHeight", "300px");
            builder.AddComponentParameter(21, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(22, "Placeholder", "Plano de Conta:*");
            // Value, ValueChanged and ValueExpression together are the expansion of a two-way
            // binding, and the expression tells validation which model field this input
            // represents.
            builder.AddComponentParameter(23, "Value", dadoGerencial.PlanoContaId);
            builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => dadoGerencial.PlanoContaId = value));
            builder.AddComponentParameter(25, "ValueExpression", (Expression<Func<int?>>)(() => dadoGerencial.PlanoContaId));
            // Supplies the header and item templates, the text/value field mapping and the
            // filtering handler.
            builder.AddAttribute(26, "ChildContent", (RenderFragment)BuildComboBoxContent);
            builder.AddComponentReferenceCapture(27, reference => cbPlanoConta = (SfComboBox<int?, PlanoContaEntradaDadoOutputDTO>)reference);
            builder.CloseComponent();
            // Shows errors keyed to PlanoContaId, such as the missing-account message added by
            // ValidarCustom.
            AddValidation<int?>(builder, 28, () => dadoGerencial.PlanoContaId);
            builder.CloseElement();

            // The d4 format pads to four digits, so 7 is shown as 0007, and Min 0 keeps negative
            // ids out.
            AddNumericField<int?>(builder, 40, "col-12 col-md-4 col-lg-2 mt-2", "d4", 0, "ID:",
                dadoGerencial.PessoaId, value => dadoGerencial.PessoaId = value, () => dadoGerencial.PessoaId);

            AddTextField(builder, 60, "col-12 col-md-8 col-lg-10 mt-2", "Cliente/Fornec.:",
                dadoGerencial.Nome, value => dadoGerencial.Nome = value, () => dadoGerencial.Nome);

            AddNumericField<int?>(builder, 80, "col-12 col-md-4 col-lg-2 mt-2", "d4", 0, "ID:",
                dadoGerencial.HistoricoId, value => dadoGerencial.HistoricoId = value, () => dadoGerencial.HistoricoId);

            AddTextField(builder, 100, "col-12 col-md-8 col-lg-10 mt-2", "Histórico:",
                dadoGerencial.Descricao, value => dadoGerencial.Descricao = value, () => dadoGerencial.Descricao);

            AddTextField(builder, 120, "col-12 col-lg-4 mt-2", "Nro.Doc.:",
                dadoGerencial.NumeroDocumento, value => dadoGerencial.NumeroDocumento = value, () => dadoGerencial.NumeroDocumento);

            builder.OpenElement(140, "div");
            builder.AddAttribute(141, "class", "col-12 col-lg-4 mt-2");
            // A non-nullable DateTime picker limited to MinDate..MaxDate; a typed date is still
            // range-checked again in ValidarCustom before saving.
            builder.OpenComponent<Syncfusion.Blazor.Calendars.SfDatePicker<DateTime>>(142);
            builder.AddComponentParameter(143, "Format", "dd/MM/yyyy");
            builder.AddComponentParameter(144, "Min", MinDate);
            builder.AddComponentParameter(145, "Max", MaxDate);
            builder.AddComponentParameter(146, "EnableMask", true);
            builder.AddComponentParameter(147, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(148, "Placeholder", "Data Emissão:*");
            builder.AddComponentParameter(149, "Value", dadoGerencial.DataEmissao);
            builder.AddComponentParameter(150, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => dadoGerencial.DataEmissao = value));
            builder.AddComponentParameter(151, "ValueExpression", (Expression<Func<DateTime>>)(() => dadoGerencial.DataEmissao));
            builder.CloseComponent();
            AddValidation<DateTime>(builder, 152, () => dadoGerencial.DataEmissao);
            builder.CloseElement();

            // Min 0 allows zero here, but ValidarCustom rejects any amount that is not greater
            // than zero.
            AddNumericField<decimal>(builder, 160, "col-12 col-lg-4 mt-2", "n2", 0m, "Valor Parcela*:",
                dadoGerencial.ValorParcela, value => dadoGerencial.ValorParcela = value, () => dadoGerencial.ValorParcela);

            AddNumericField<decimal>(builder, 180, "col-12 col-lg-4 mt-2", "n2", 0m, "Valor Acrescimo:",
                dadoGerencial.ValorAcrescimo, value => dadoGerencial.ValorAcrescimo = value, () => dadoGerencial.ValorAcrescimo);

            AddNumericField<decimal>(builder, 200, "col-12 col-lg-4 mt-2", "n2", 0m, "Valor Abatimento:",
                dadoGerencial.ValorAbatimento, value => dadoGerencial.ValorAbatimento = value, () => dadoGerencial.ValorAbatimento);

            // spinButton false hides the up/down buttons on this field only.
            AddNumericField<decimal>(builder, 220, "col-12 col-lg-4 mt-2", "n2", 0m, "Valor Líquido:",
                dadoGerencial.ValorLiquido, value => dadoGerencial.ValorLiquido = value, () => dadoGerencial.ValorLiquido, spinButton: false);

            AddTextField(builder, 240, "col-12 mt-2", "Observação:",
                dadoGerencial.Observacao, value => dadoGerencial.Observacao = value, () => dadoGerencial.Observacao);

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(260, "div");
            builder.AddAttribute(261, "class", "col-md-12 mt-2 mb-2");
            builder.OpenElement(262, "div");
            builder.AddAttribute(263, "class", "card");
            builder.OpenElement(264, "div");
            builder.AddAttribute(265, "class", "card-footer");
            builder.OpenElement(266, "div");
            builder.AddAttribute(267, "class", "row row-cols-auto d-flex flex-row-reverse");
            builder.OpenElement(268, "div");

            // The string passed here is compared against "continuar" in BtSalvarClick, and any
            // other value, including the empty string of the plain Salvar button, leads back in
            // history after a successful save.
            AddButton(builder, 270, "e-primary e-outline", "icon-btn icon-btn-salvar-continuar", "Salvar e Continuar",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => BtSalvarClick("continuar")), progressBar);
            AddButton(builder, 280, "e-primary", "icon-btn icon-btn-salvar", "Salvar",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => BtSalvarClick("")), progressBar);
            // Passing null leaves Disabled unset, so Cancelar stays clickable during a save, and
            // its history.go call is not awaited.
            AddButton(builder, 290, "e-secundary", "icon-btn icon-btn-cancelar", "Cancelar",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { _js.InvokeVoidAsync("history.go", -1); }), null);

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Header columns use the same col widths as BuildComboBoxItem so headings line up with
        /// item cells. The field mapping strings must match the DTO's Descricao and Id property
        /// names.
        /// </summary>
        private void BuildComboBoxContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ComboBoxTemplates<PlanoContaEntradaDadoOutputDTO>>(0);
            builder.AddAttribute(1, "HeaderTemplate", (RenderFragment)(header => header.AddMarkupContent(0,
                "<div class=\"container\"><div class=\"row\"><div class=\"col-3 col-lg-1\"><span>Status</span></div>\n" +
                "                                                    <div class=\"col-3 col-lg-2\"><span>Layout</span></div>\n" +
                "                                                    <div class=\"col-6 col-lg-9\"><span>Descrição</span></div></div></div>")));
            // The lambda's first parameter is the DTO and the second the builder, both handed to
            // BuildComboBoxItem.
            builder.AddAttribute(2, "ItemTemplate", (RenderFragment<PlanoContaEntradaDadoOutputDTO>)(conta => item => BuildComboBoxItem(item, conta)));
            builder.CloseComponent();

            builder.OpenComponent<ComboBoxFieldSettings>(3);
            builder.AddComponentParameter(4, "Text", "Descricao");
            builder.AddComponentParameter(5, "Value", "Id");
            builder.CloseComponent();

            builder.OpenComponent<ComboBoxEvents<int?, PlanoContaEntradaDadoOutputDTO>>(6);
            builder.AddComponentParameter(7, "Filtering", EventCallback.Factory.Create<FilteringEventArgs>(this, OnFilter));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders one dropdown row of three columns: the status icon, the layout icon and the
        /// truncated description.
        /// </summary>
        private static void BuildComboBoxItem(RenderTreeBuilder builder, PlanoContaEntradaDadoOutputDTO conta)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-3 col-lg-1 text-start");
            builder.OpenElement(6, "span");
            builder.AddContent(7, MarkupHtml.StatusIcon(conta.Status));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-3 col-lg-2 text-start text-truncate");
            builder.OpenElement(10, "span");
            builder.AddContent(11, MarkupHtml.LayoutIcon(conta.Layout));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "col-6 col-lg-9 text-truncate");
            builder.OpenElement(14, "span");
            builder.AddContent(15, conta.Descricao);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Occupies sequence numbers seq to seq+10, including the two used by its validation
        /// message.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, int seq, string cssClass, string placeholder,
            string? value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenElement(seq, "div");
            builder.AddAttribute(seq + 1, "class", cssClass);
            builder.OpenComponent<SfTextBox>(seq + 2);
            builder.AddComponentParameter(seq + 3, "Type", InputType.Text);
            builder.AddComponentParameter(seq + 4, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(seq + 5, "Placeholder", placeholder);
            builder.AddComponentParameter(seq + 6, "Value", value);
            builder.AddComponentParameter(seq + 7, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(seq + 8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            AddValidation(builder, seq + 9, valueExpression);
            builder.CloseElement();
        }

        /// <summary>
        /// Occupies sequence numbers seq to seq+13. Numbers seq+5 and seq+6 are emitted only when
        /// spinButton is false, which is allowed because sequence numbers need only increase, not
        /// be contiguous.
        /// </summary>
        private void AddNumericField<TValue>(RenderTreeBuilder builder, int seq, string cssClass, string format, TValue min,
            string placeholder, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, bool spinButton = true)
        {
            builder.OpenElement(seq, "div");
            builder.AddAttribute(seq + 1, "class", cssClass);
            builder.OpenComponent<SfNumericTextBox<TValue>>(seq + 2);
            builder.AddComponentParameter(seq + 3, "Format", format);
            builder.AddComponentParameter(seq + 4, "Min", min);
            if (!spinButton)
            {
                builder.AddComponentParameter(seq + 5, "Enabled", true);
                builder.AddComponentParameter(seq + 6, "ShowSpinButton", false);
            }
            builder.AddComponentParameter(seq + 7, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(seq + 8, "Placeholder", placeholder);
            builder.AddComponentParameter(seq + 9, "Value", value);
            builder.AddComponentParameter(seq + 10, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddComponentParameter(seq + 11, "ValueExpression", valueExpression);
            builder.CloseComponent();
            AddValidation(builder, seq + 12, valueExpression);
            builder.CloseElement();
        }

        /// <summary>
        /// Uses seq and seq+1. The For expression selects which field's messages appear, whether
        /// they come from data annotations or from CustomValidation.
        /// </summary>
        private static void AddValidation<TValue>(RenderTreeBuilder builder, int seq, Expression<Func<TValue>> field)
        {
            builder.OpenComponent<ValidationMessage<TValue>>(seq);
            builder.AddComponentParameter(seq + 1, "For", field);
            builder.CloseComponent();
        }

        /// <summary>
        /// When disabled is null the Disabled parameter is omitted and the button keeps its
        /// default. Actions run only through OnClick, since the EditForm here is given no submit
        /// handler.
        /// </summary>
        private static void AddButton(RenderTreeBuilder builder, int seq, string cssClass, string iconCss, string text,
            EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs> onClick, bool? disabled)
        {
            builder.OpenComponent<SfButton>(seq);
            builder.AddComponentParameter(seq + 1, "type", "button");
            builder.AddComponentParameter(seq + 2, "OnClick", onClick);
            builder.AddComponentParameter(seq + 3, "CssClass", cssClass);
            builder.AddComponentParameter(seq + 4, "IconCss", iconCss);
            if (disabled.HasValue)
                builder.AddComponentParameter(seq + 5, "Disabled", disabled.Value);
            // Renders the label text as the button content.
            builder.AddAttribute(seq + 6, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// The EditContext is created before the first await because the component renders at that
        /// await and EditForm needs a context to render.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                EditFormContext = new(dadoGerencial);
                // Set before awaiting so the render that happens during the request shows the
                // progress bar.
                progressBar = true;
                //***Filtrar -> 2 primeira A=> Ativos, outro pode ser E-Entrada; S-Saida; A-Ambos
                var planoContaResponse = await _planoContaApiService.GetEntradaDadoAsync("A", "A", "E,A");

                // On failure a toast with a title and level derived from the status code is shown,
                // and initialization still goes on to set the dates and ids.
                if (planoContaResponse.IsSuccess)
                {
                    DataPlanoConta = planoContaResponse.Value!;
                }
                else
                {
                    _notificationAppService.ShowToast
                        (Conversion.CodeInTitle(planoContaResponse.StatusCode) ?? "",
                            planoContaResponse.Message,
                                Conversion.CodeInToastLevel(planoContaResponse.StatusCode)
                        );
                }


                // Item1 becomes the lower bound and Item2 the upper bound of the allowed emission
                // dates.
                Tuple<DateTime, DateTime> t = Domain.Utils.Dates.RangeDate(Periodo);
                MinDate = t.Item1;
                MaxDate = t.Item2;

                // The entry and store ids come from the route, and the emission date defaults to
                // the upper bound so it passes the range check unchanged whenever Item1 is not
                // after Item2.
                dadoGerencial.EntradaDadoId = Id;
                dadoGerencial.LojaId = LojaId;
                dadoGerencial.DataEmissao = t.Item2;

            }
            catch (Exception ex)
            {
                // Any exception becomes a danger toast with the message, inner exception and the
                // event name.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Danger);
            }
            finally
            {
                // Runs on success or failure, and the component re-renders once OnInitializedAsync
                // completes, hiding the bar.
                progressBar = false;
            }
        }

        /// <summary>
        /// Replaces the combo box's built-in filtering with a case-insensitive contains match on
        /// Descricao. For example, typing "venda" keeps accounts whose description includes
        /// "Venda", and clearing the text swaps in an empty query so the full list returns.
        /// </summary>
        private async Task OnFilter(Syncfusion.Blazor.DropDowns.FilteringEventArgs args)
        {
            args.PreventDefaultAction = true;

            Syncfusion.Blazor.Data.Query query = new Syncfusion.Blazor.Data.Query().Where(new Syncfusion.Blazor.Data.WhereFilter()
            {
                Field = "Descricao",
                Operator = "contains",
                value = args.Text,
                IgnoreCase = true
            });

            // The filter query is built first and discarded when the text is null or empty.
            query = (!string.IsNullOrEmpty(args.Text) ? query : new Syncfusion.Blazor.Data.Query());

            await cbPlanoConta.FilterAsync(DataPlanoConta, query);
        }

        /// <summary>
        /// Returns true only when all three checks pass and nothing throws. Old errors are cleared
        /// first so corrected fields lose their messages. Errors are keyed with nameof so they
        /// match the ValidationMessage For expressions. Only these checks decide whether the save
        /// proceeds, because EditContext.Validate is not called on this path.
        /// </summary>
        private bool ValidarCustom()
        {

            try
            {
                customValidation?.ClearErrors();

                Dictionary<string, List<string>> ValidationErrors = new();

                if (!dadoGerencial.PlanoContaId.HasValue)
                    ValidationErrors.Add(nameof(dadoGerencial.PlanoContaId), new List<string>() { "Informe uma Conta." });

                // For example, a date one day before MinDate or one day after MaxDate is rejected
                // with a message naming the period.
                if (dadoGerencial.DataEmissao < MinDate || dadoGerencial.DataEmissao > MaxDate)
                    ValidationErrors.Add(nameof(dadoGerencial.DataEmissao), new List<string>() { "Data de Emissão fora do período " + Periodo.ToString("MMMM yyyy") + "." });

                // A value of 0 or any negative amount fails this check.
                if (dadoGerencial.ValorParcela <= 0)
                    ValidationErrors.Add(nameof(dadoGerencial.ValorParcela), new List<string>() { "Informe o Valor da Parcela." });

                // When errors exist they are displayed and control falls through to return false.
                if (ValidationErrors.Any())
                    customValidation?.DisplayErrors(ValidationErrors);
                else return true;

            }
            catch (Exception ex)
            {
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", Domain.Enums.EToastLevel.Danger);
            }

            return false;
        }

        /// <summary>
        /// Raises progressBar, saves only if ValidarCustom passes, and on a failed post leaves the
        /// model untouched so the user can correct it and retry.
        /// </summary>
        private async Task BtSalvarClick(string opcaoSalvar)
        {
            try
            {
                progressBar = true;

                if (ValidarCustom())
                {
                    var request = await _entradaDadoApiService.PostAsync(dadoGerencial);

                    if (request.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Sucesso", request.Message, Domain.Enums.EToastLevel.Success);

                        if (opcaoSalvar == "continuar")
                        {
                            // A fresh record keeps only the entry id, the store id and the default
                            // emission date, so every other field, including the selected account,
                            // is cleared for the next entry.
                            dadoGerencial = new()
                                {
                                    EntradaDadoId = Id,
                                    LojaId = LojaId,
                                    DataEmissao = Domain.Utils.Dates.RangeDate(Periodo).Item2
                                };

                            // Recreated so validation state refers to the new record and not the
                            // one just saved.
                            EditFormContext = new(dadoGerencial);
                        }
                        else
                        {
                            // After a plain save the browser goes back one history entry.
                            await _js.InvokeVoidAsync("history.go", -1);
                        }

                    }
                    else
                        _notificationAppService.ShowToast(Conversion.CodeInTitle(request.StatusCode) ?? "", request.Message, Conversion.CodeInToastLevel(request.StatusCode));

                }
            }
            catch (Exception ex)
            {
                // Exceptions from validation, posting or navigation surface as a danger toast
                // tagged with this event name.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", Domain.Enums.EToastLevel.Danger);
            }
            finally
            {
                // Always lowers the flag so the save buttons become enabled again even after an
                // error.
                progressBar = false;
            }
        }
    }
}
