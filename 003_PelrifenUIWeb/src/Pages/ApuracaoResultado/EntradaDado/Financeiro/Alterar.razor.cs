/*
 * Loads one financial data-entry record, lets the user edit it in a Blazor form built by hand in
 * the render tree, and saves it back. The record is chosen by the Id and Item route values, and
 * the breadcrumb shows the store number and period. On initialization, the allowed due-date range
 * is computed from Periodo, the plan-of-accounts list is loaded into the combo box, and the record
 * is fetched into dadoFinanceiro, which every input writes into directly. Submitting runs
 * data-annotation validation, then ValidarCustom, and only then PutAsync. The shared progressBar
 * flag drives the progress indicator and disables Salvar while loading or saving. A successful
 * save or Cancelar goes back one browser history entry.
 */
using System.Linq.Expressions;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using static Pelrifen.UI.Web.Utils.MarkupHtml;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado.Financeiro
{
    /// <summary>
    /// Representa um componente para alterar informações financeiras sobre entradas de dados.
    /// </summary>
    [Authorize(Roles = "Admin, ApuracaoEditar")]
    [Route("/EntradaDado/Financeiro/Alterar/{Id:int}/{Item:int}/{NumeroLoja}/{Periodo:datetime}")]
    public class Alterar : ComponentBase
    {
        /// <summary>
        /// Identificador do registro financeiro.
        /// </summary>
        [Parameter] public int Id { get; set; }

        /// <summary>
        /// Item.
        /// </summary>
        [Parameter] public int Item { get; set; }

        [Parameter] public int LojaId { get; set; }
        /// <summary>
        /// Used only in the breadcrumb; unlike Id and Item, it is never sent to the API by this
        /// page.
        /// </summary>
        [Parameter] public string NumeroLoja { get; set; }
        /// <summary>
        /// Bound from the datetime route segment. It feeds the breadcrumb label, the date bounds
        /// computed in OnInitializedAsync and the out-of-period error text in ValidarCustom.
        /// </summary>
        [Parameter] public DateTime Periodo { get; set; }

        /// <summary>
        /// Filled in by Blazor injection before OnInitializedAsync runs. The two API services load
        /// and save data, the notification service shows toasts, and the JS runtime is used only to
        /// call history.go for back-navigation.
        /// </summary>
        [Inject]
        private IPlanoContaApiService _planoContaApiService { get; set; }
        [Inject]
        private IEntradaDadoApiService _entradaDadoApiService { get; set; }

        [Inject]
        private NotificationAppService _notificationAppService { get; set; }

        [Inject]
        private IJSRuntime _js { get; set; }

        // Variáveis globais
        private bool progressBar;
        /// <summary>
        /// Captured by reference when the form renders, so it is null before the first render.
        /// ValidarCustom calls it through ?., so a missing reference skips clearing and displaying
        /// errors instead of throwing.
        /// </summary>
        private Pelrifen.UI.Web.Utils.CustomValidation customValidation;
        /// <summary>
        /// Starts as an empty instance so the form can render before the API answers.
        /// OnInitializedAsync replaces it with the fetched record, and if the fetch fails the empty
        /// instance remains the form model.
        /// </summary>
        DadoFinanceiro dadoFinanceiro = new DadoFinanceiro();
        /// <summary>
        /// Set by the reference capture on the combo box; OnFilter needs it to call FilterAsync on
        /// the rendered control.
        /// </summary>
        private SfComboBox<int?, PlanoContaEntradaDadoOutputDTO> cbPlanoConta { get; set; }
        /// <summary>
        /// Bounds taken from Dates.RangeDate(Periodo). They limit the date picker, and
        /// ValidarCustom checks them again on submit, treating both ends as allowed.
        /// </summary>
        private DateTime MinDate { get; set; }
        private DateTime MaxDate { get; set; }
        /// <summary>
        /// Stays null until the account request succeeds, and stays null if it fails. OnFilter
        /// passes whatever it holds to FilterAsync.
        /// </summary>
        private IEnumerable<PlanoContaEntradaDadoOutputDTO> DataPlanoConta { get; set; }

        /// <summary>
        /// Monta o layout da página.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The store number and month are written with AddContent, so they are HTML-encoded.
            // The fixed labels use AddMarkupContent and are inserted as raw markup.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "breadcrumb-page");
            builder.OpenElement(2, "span");
            builder.AddContent(3, "Entrada de Dados | Financeiro | ");
            builder.AddMarkupContent(4, "<b>Alterar</b> | Loja: ");
            builder.OpenElement(5, "b");
            builder.AddContent(6, NumeroLoja);
            builder.CloseElement();
            builder.AddMarkupContent(7, " | Período: ");
            builder.OpenElement(8, "b");
            builder.AddContent(9, Periodo.ToString("MMMM yyyy"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Exibir is read from progressBar on each render, so changing the flag only shows or
            // hides the indicator once the page renders again.
            builder.OpenComponent<Pelrifen.UI.Web.Components.ProgressBar>(10);
            builder.AddComponentParameter(11, "Exibir", progressBar);
            builder.CloseComponent();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "container mt-3");
            builder.OpenComponent<EditForm>(14);
            builder.AddComponentParameter(15, "Model", dadoFinanceiro);
            // EditForm raises OnValidSubmit only when its validators, including the
            // DataAnnotationsValidator below, report no errors. BtSalvarClick then adds the custom
            // rules on top.
            builder.AddComponentParameter(16, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, BtSalvarClick));
            // Each child-content builder restarts its sequence numbers at 0. The numbers are
            // constant literals so the renderer can match frames between renders.
            builder.AddComponentParameter(17, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Rendered inside the form so it shares the EditForm's EditContext. The captured
                // reference is what ValidarCustom uses to show errors the annotations do not
                // cover.
                form.OpenComponent<Pelrifen.UI.Web.Utils.CustomValidation>(0);
                form.AddComponentReferenceCapture(1, reference => customValidation = (Pelrifen.UI.Web.Utils.CustomValidation)reference);
                form.CloseComponent();
                form.OpenComponent<DataAnnotationsValidator>(2);
                form.CloseComponent();

                form.OpenElement(3, "div");
                form.AddAttribute(4, "class", "row");
                form.OpenElement(5, "div");
                form.AddAttribute(6, "class", "col-md-12");
                form.OpenElement(7, "div");
                form.AddAttribute(8, "class", "card");
                form.AddMarkupContent(9, "<div class=\"card-header\">Dados</div>");
                form.OpenElement(10, "div");
                form.AddAttribute(11, "class", "card-body");
                form.OpenElement(12, "div");
                form.AddAttribute(13, "class", "row");

                // Item
                form.OpenElement(14, "div");
                form.AddAttribute(15, "class", "col-2");
                // Displayed read-only without a spinner, so the item number cannot be edited here.
                // Format d6 pads with zeros, so Item 42 shows as 000042.
                form.OpenComponent<SfNumericTextBox<int>>(16);
                form.AddComponentParameter(17, "Format", "d6");
                form.AddComponentParameter(18, "Readonly", true);
                form.AddComponentParameter(19, "ShowSpinButton", false);
                form.AddComponentParameter(20, "FloatLabelType", FloatLabelType.Always);
                form.AddComponentParameter(21, "Placeholder", "Item:");
                form.AddComponentParameter(22, "Value", dadoFinanceiro.Item);
                form.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<int>(this, value => dadoFinanceiro.Item = value));
                form.AddComponentParameter(24, "ValueExpression", (Expression<Func<int>>)(() => dadoFinanceiro.Item));
                form.CloseComponent();
                form.CloseElement();

                // Plano de conta
                form.OpenElement(25, "div");
                form.AddAttribute(26, "class", "col-10");
                // The selected account's Id is bound into the nullable PlanoContaId. An empty
                // combo leaves it null, which ValidarCustom reports as a missing account.
                form.OpenComponent<SfComboBox<int?, PlanoContaEntradaDadoOutputDTO>>(27);
                form.AddComponentParameter(28, "DataSource", DataPlanoConta);
                form.AddComponentParameter(29, "CssClass", "e-multi-column");
                form.AddComponentParameter(30, "AllowFiltering", true);
                form.AddComponentParameter(31, "PopupHeight", "300px");
                form.AddComponentParameter(32, "FloatLabelType", FloatLabelType.Always);
                form.AddComponentParameter(33, "Placeholder", "Plano de Conta:*");
                form.AddComponentParameter(34, "Value", dadoFinanceiro.PlanoContaId);
                form.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => dadoFinanceiro.PlanoContaId = value));
                form.AddComponentParameter(36, "ValueExpression", (Expression<Func<int?>>)(() => dadoFinanceiro.PlanoContaId));
                form.AddComponentParameter(37, "ChildContent", (RenderFragment)(combo =>
                {
                    combo.OpenComponent<ComboBoxTemplates<PlanoContaEntradaDadoOutputDTO>>(0);
                    combo.AddComponentParameter(1, "HeaderTemplate", (RenderFragment)(header =>
                        header.AddMarkupContent(0, "<div class=\"container\"><div class=\"row\"><div class=\"col-3 col-lg-1\"><span>Status</span></div>\n<div class=\"col-3 col-lg-2\"><span>Layout</span></div>\n<div class=\"col-6 col-lg-9\"><span>Descrição</span></div></div></div>")));
                    // Each row shows the status and layout markup from the statically imported
                    // MarkupHtml helpers, followed by the description, in the same three columns
                    // as the header.
                    combo.AddComponentParameter(2, "ItemTemplate", (RenderFragment<PlanoContaEntradaDadoOutputDTO>)(conta => item =>
                    {
                        item.OpenElement(0, "div");
                        item.AddAttribute(1, "class", "container");
                        item.OpenElement(2, "div");
                        item.AddAttribute(3, "class", "row");
                        item.OpenElement(4, "div");
                        item.AddAttribute(5, "class", "col-3 col-lg-1 text-start");
                        item.OpenElement(6, "span");
                        item.AddContent(7, StatusIcon(conta.Status));
                        item.CloseElement();
                        item.CloseElement();
                        item.OpenElement(8, "div");
                        item.AddAttribute(9, "class", "col-3 col-lg-2 text-start text-truncate");
                        item.OpenElement(10, "span");
                        item.AddContent(11, LayoutIcon(conta.Layout));
                        item.CloseElement();
                        item.CloseElement();
                        item.OpenElement(12, "div");
                        item.AddAttribute(13, "class", "col-6 col-lg-9 text-truncate");
                        item.OpenElement(14, "span");
                        item.AddContent(15, conta.Descricao);
                        item.CloseElement();
                        item.CloseElement();
                        item.CloseElement();
                        item.CloseElement();
                    }));
                    combo.CloseComponent();
                    // The combo displays Descricao and uses Id as its value, which is why the
                    // value type is int?, matching PlanoContaId.
                    combo.OpenComponent<ComboBoxFieldSettings>(3);
                    combo.AddComponentParameter(4, "Text", "Descricao");
                    combo.AddComponentParameter(5, "Value", "Id");
                    combo.CloseComponent();
                    // Filtering events are routed to OnFilter, which replaces the combo's built-in
                    // filtering.
                    combo.OpenComponent<ComboBoxEvents<int?, PlanoContaEntradaDadoOutputDTO>>(6);
                    combo.AddComponentParameter(7, "Filtering", EventCallback.Factory.Create<FilteringEventArgs>(this, OnFilter));
                    combo.CloseComponent();
                }));
                // Capture happens after the combo's parameters are added, as the render tree
                // builder requires before CloseComponent.
                form.AddComponentReferenceCapture(38, reference => cbPlanoConta = (SfComboBox<int?, PlanoContaEntradaDadoOutputDTO>)reference);
                form.CloseComponent();
                // Rendered after the combo closes but inside the same column, so the account error
                // appears directly under the control.
                AdicionarMensagemValidacao(form, 39, () => dadoFinanceiro.PlanoContaId);
                form.CloseElement();

                // Cliente/Fornecedor
                form.OpenElement(40, "div");
                form.AddAttribute(41, "class", "col-12 col-md-4 col-lg-2 mt-2");
                // The explicit int? type argument makes the literal minimum 0 and the nullable
                // PessoaId share one TValue. Format d4 shows 7 as 0007.
                AdicionarCampoNumerico<int?>(form, 42, "d4", 0, false, "ID:", dadoFinanceiro.PessoaId, value => dadoFinanceiro.PessoaId = value, () => dadoFinanceiro.PessoaId);
                form.CloseElement();
                form.OpenElement(43, "div");
                form.AddAttribute(44, "class", "col-12 col-md-8 col-lg-10 mt-2");
                AdicionarCampoTexto(form, 45, "Cliente/Fornec.:", dadoFinanceiro.Nome, value => dadoFinanceiro.Nome = value, () => dadoFinanceiro.Nome);
                form.CloseElement();

                // Histórico
                form.OpenElement(46, "div");
                form.AddAttribute(47, "class", "col-12 col-md-4 col-lg-2 mt-2");
                AdicionarCampoNumerico<int?>(form, 48, "d4", 0, false, "ID:", dadoFinanceiro.HistoricoId, value => dadoFinanceiro.HistoricoId = value, () => dadoFinanceiro.HistoricoId);
                form.CloseElement();
                form.OpenElement(49, "div");
                form.AddAttribute(50, "class", "col-12 col-md-8 col-lg-10 mt-2");
                // Descricao is bound here under the "Histórico" label, beside the HistoricoId
                // number.
                AdicionarCampoTexto(form, 51, "Histórico:", dadoFinanceiro.Descricao, value => dadoFinanceiro.Descricao = value, () => dadoFinanceiro.Descricao);
                form.CloseElement();

                // Número do documento
                form.OpenElement(52, "div");
                form.AddAttribute(53, "class", "col-12 col-lg-4 mt-2");
                AdicionarCampoTexto(form, 54, "Nro.Doc.:", dadoFinanceiro.NumeroDocumento, value => dadoFinanceiro.NumeroDocumento = value, () => dadoFinanceiro.NumeroDocumento);
                form.CloseElement();

                // Data de vencimento/pagamento
                form.OpenElement(55, "div");
                form.AddAttribute(56, "class", "col-12 col-lg-4 mt-2");
                // Min and Max come from the range set in OnInitializedAsync. The mask lets the
                // date be typed in dd/MM/yyyy form, and the validation message under it shows the
                // out-of-period error.
                form.OpenComponent<SfDatePicker<DateTime>>(57);
                form.AddComponentParameter(58, "Format", "dd/MM/yyyy");
                form.AddComponentParameter(59, "Min", MinDate);
                form.AddComponentParameter(60, "Max", MaxDate);
                form.AddComponentParameter(61, "EnableMask", true);
                form.AddComponentParameter(62, "FloatLabelType", FloatLabelType.Always);
                form.AddComponentParameter(63, "Placeholder", "Data Venc./Pagto.:*");
                form.AddComponentParameter(64, "Value", dadoFinanceiro.DataVencimento);
                form.AddComponentParameter(65, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => dadoFinanceiro.DataVencimento = value));
                form.AddComponentParameter(66, "ValueExpression", (Expression<Func<DateTime>>)(() => dadoFinanceiro.DataVencimento));
                form.CloseComponent();
                AdicionarMensagemValidacao(form, 67, () => dadoFinanceiro.DataVencimento);
                form.CloseElement();

                // Valores
                form.OpenElement(68, "div");
                form.AddAttribute(69, "class", "col-12 col-lg-4 mt-2");
                // Minimum is zero and n2 shows two decimals. ValidarCustom additionally rejects
                // zero, so only an installment above zero can be saved.
                AdicionarCampoNumerico(form, 70, "n2", decimal.Zero, false, "Valor Parcela*:", dadoFinanceiro.ValorParcela, value => dadoFinanceiro.ValorParcela = value, () => dadoFinanceiro.ValorParcela);
                form.CloseElement();
                form.OpenElement(71, "div");
                form.AddAttribute(72, "class", "col-12 col-lg-3 mt-2");
                AdicionarCampoNumerico(form, 73, "n2", decimal.Zero, false, "Valor Acrescimo:", dadoFinanceiro.ValorAcrescimo, value => dadoFinanceiro.ValorAcrescimo = value, () => dadoFinanceiro.ValorAcrescimo);
                form.CloseElement();
                form.OpenElement(74, "div");
                form.AddAttribute(75, "class", "col-12 col-lg-3 mt-2");
                AdicionarCampoNumerico(form, 76, "n2", decimal.Zero, false, "Valor Dedução:", dadoFinanceiro.ValorDeducao, value => dadoFinanceiro.ValorDeducao = value, () => dadoFinanceiro.ValorDeducao);
                form.CloseElement();
                form.OpenElement(77, "div");
                form.AddAttribute(78, "class", "col-12 col-lg-3 mt-2");
                AdicionarCampoNumerico(form, 79, "n2", decimal.Zero, false, "Valor Abatimento:", dadoFinanceiro.ValorAbatimento, value => dadoFinanceiro.ValorAbatimento = value, () => dadoFinanceiro.ValorAbatimento);
                form.CloseElement();
                form.OpenElement(80, "div");
                form.AddAttribute(81, "class", "col-12 col-lg-3 mt-2");
                // Passed somenteLeitura = true, so the net value is shown without a spinner and
                // cannot be edited. This page does not compute it and sends back whatever the
                // record holds.
                AdicionarCampoNumerico(form, 82, "n2", decimal.Zero, true, "Valor Líquido:", dadoFinanceiro.ValorLiquido, value => dadoFinanceiro.ValorLiquido = value, () => dadoFinanceiro.ValorLiquido);
                form.CloseElement();

                // Observação
                form.OpenElement(83, "div");
                form.AddAttribute(84, "class", "col-12 mt-2");
                AdicionarCampoTexto(form, 85, "Observação:", dadoFinanceiro.Observacao, value => dadoFinanceiro.Observacao = value, () => dadoFinanceiro.Observacao);
                form.CloseElement();

                // These four closes end the inner row, card body, card and full-width column. The
                // outer row opened first stays open, so the button card sits in that same row.
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();

                // Botões
                form.OpenElement(86, "div");
                form.AddAttribute(87, "class", "col-md-12 mt-2 mb-2");
                form.OpenElement(88, "div");
                form.AddAttribute(89, "class", "card");
                form.OpenElement(90, "div");
                form.AddAttribute(91, "class", "card-footer");
                form.OpenElement(92, "div");
                // flex-row-reverse on this row places the single button group at the right-hand
                // end.
                form.AddAttribute(93, "class", "row row-cols-auto d-flex flex-row-reverse");
                form.OpenElement(94, "div");
                form.OpenComponent<SfButton>(95);
                form.AddComponentParameter(96, "type", "submit");
                form.AddComponentParameter(97, "CssClass", "e-primary");
                form.AddComponentParameter(98, "IconCss", "icon-btn icon-btn-salvar");
                // Bound to progressBar, so once the page re-renders after BtSalvarClick sets the
                // flag, a second submit cannot start until the save finishes.
                form.AddComponentParameter(99, "Disabled", progressBar);
                form.AddComponentParameter(100, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Salvar")));
                form.CloseComponent();
                form.OpenComponent<SfButton>(101);
                form.AddComponentParameter(102, "type", "reset");
                form.AddComponentParameter(103, "CssClass", "e-secundary");
                form.AddComponentParameter(104, "IconCss", "icon-btn icon-btn-cancelar");
                // The returned task is discarded, so the click handler ends at once while the
                // browser goes back one history entry without saving.
                form.AddComponentParameter(105, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _ = _js.InvokeVoidAsync("history.go", -1); }));
                form.AddComponentParameter(106, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancelar")));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Adiciona um campo numérico com a sua mensagem de validação.
        /// </summary>
        private void AdicionarCampoNumerico<TValue>(RenderTreeBuilder builder, int sequence, string format, TValue min, bool somenteLeitura, string placeholder, TValue value, Action<TValue> setValue, Expression<Func<TValue>> field)
        {
            // The region gives the helper its own sequence space. Its internal numbers 0 to 10
            // therefore never collide with the caller's numbers, and the helper can be called many
            // times in one builder.
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfNumericTextBox<TValue>>(0);
            builder.AddComponentParameter(1, "Format", format);
            builder.AddComponentParameter(2, "Min", min);
            // When the field is editable, sequence numbers 3 and 4 are skipped. Each parameter
            // keeps a fixed number whether or not the branch runs, which keeps the diff between
            // renders consistent.
            if (somenteLeitura)
            {
                builder.AddComponentParameter(3, "Readonly", true);
                builder.AddComponentParameter(4, "ShowSpinButton", false);
            }
            builder.AddComponentParameter(5, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(6, "Placeholder", placeholder);
            builder.AddComponentParameter(7, "Value", value);
            // Creating the callback with this as receiver re-renders the page after setValue
            // writes into dadoFinanceiro. This is how the bound fields stay in step with the
            // model.
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddComponentParameter(9, "ValueExpression", field);
            builder.CloseComponent();
            // Reuses the same expression as ValueExpression, so the messages shown here belong to
            // the field this input edits.
            AdicionarMensagemValidacao(builder, 10, field);
            builder.CloseRegion();
        }

        /// <summary>
        /// Adiciona um campo de texto com a sua mensagem de validação.
        /// </summary>
        private void AdicionarCampoTexto(RenderTreeBuilder builder, int sequence, string placeholder, string value, Action<string> setValue, Expression<Func<string>> field)
        {
            // Same region pattern as the numeric helper, with the text box at 0 to 6 and its
            // message at 7.
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfTextBox>(0);
            builder.AddComponentParameter(1, "Type", InputType.Text);
            builder.AddComponentParameter(2, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(3, "Placeholder", placeholder);
            builder.AddComponentParameter(4, "Value", value);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(6, "ValueExpression", field);
            builder.CloseComponent();
            AdicionarMensagemValidacao(builder, 7, field);
            builder.CloseRegion();
        }

        /// <summary>
        /// Adiciona a mensagem de validação de um campo.
        /// </summary>
        private static void AdicionarMensagemValidacao<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field)
        {
            // Generic because ValidationMessage<T> takes an Expression<Func<T>>. It reads the
            // cascading EditContext supplied by the surrounding EditForm, so it only works when
            // called from inside the form's child content.
            builder.OpenRegion(sequence);
            builder.OpenComponent<ValidationMessage<TValue>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Método chamado quando o componente é inicializado.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {
            try
            {
                // Exibe a barra de progresso
                progressBar = true;

                // The pair returned for Periodo becomes MinDate and MaxDate, the bounds shared by
                // the picker and ValidarCustom.
                Tuple<DateTime, DateTime> FilterDate = Dates.RangeDate(Periodo);
                MinDate = FilterDate.Item1;
                MaxDate = FilterDate.Item2;

                // The filter arguments are passed as they stand. On failure DataPlanoConta stays
                // null, the toast title carries the raw status code, and the record is still
                // fetched afterwards.
                ApiResponseDTO<ICollection<PlanoContaEntradaDadoOutputDTO>> planoContaResult = await _planoContaApiService.GetEntradaDadoAsync("A", "A", "F,A");
                if (planoContaResult.IsSuccess) DataPlanoConta = planoContaResult.Value;
                else _notificationAppService.ShowToast($"Status Code: {planoContaResult.StatusCode}", planoContaResult.Message, Conversion.CodeInToastLevel(planoContaResult.StatusCode));

                // Id and Item from the route select the record. On failure the toast title comes
                // from Conversion.CodeInTitle, or an empty string when it returns null, and
                // dadoFinanceiro keeps the empty instance.
                ApiResponseDTO<DadoFinanceiro> result = await _entradaDadoApiService.GetFinanceiroAsync(Id, Item);
                if (result.IsSuccess)
                    dadoFinanceiro = result.Value;
                else
                    _notificationAppService.ShowToast(Conversion.CodeInTitle(result.StatusCode) ?? "", result.Message, Conversion.CodeInToastLevel(result.StatusCode));
            }
            catch (Exception ex)
            {
                // An exception from either call skips the remaining steps, keeps whatever was
                // loaded before the throw, and reports the message and inner exception with the
                // event name.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.error);
            }
            finally
            {
                // Cleared on every path, so the render after initialization completes hides the
                // indicator and enables Salvar.
                progressBar = false;
            }
        }

        /// <summary>
        /// Método chamado para filtrar os dados quando ocorrer o evento de filtro.
        /// </summary>
        private async Task OnFilter(FilteringEventArgs args)
        {
            // Cancelling the default action stops the combo's own filtering, so only the query
            // built here is applied.
            args.PreventDefaultAction = true;
            // Case-insensitive substring match on Descricao. For example, typing "caixa" keeps an
            // account described as "Fundo de Caixa".
            var query = new Syncfusion.Blazor.Data.Query().Where(new Syncfusion.Blazor.Data.WhereFilter()
            {
                Field = "Descricao",
                Operator = "contains",
                value = args.Text,
                IgnoreCase = true,
            });
            // Null or empty text swaps in an unfiltered query, so clearing the input shows the
            // full DataPlanoConta list again.
            query = (!string.IsNullOrEmpty(args.Text) ? query : new Syncfusion.Blazor.Data.Query());
            // Filters the list already held in memory; this method makes no API request per
            // keystroke.
            await this.cbPlanoConta.FilterAsync(this.DataPlanoConta, query);
        }

        /// <summary>
        /// Valida os dados personalizados do formulário de alteração.
        /// </summary>
        /// <returns>True se a validação for bem-sucedida, False caso contrário.</returns>
        bool ValidarCustom()
        {
            try
            {
                // Old custom errors are cleared first, so a corrected field does not keep its
                // previous message.
                customValidation?.ClearErrors();

                // Keys are DadoFinanceiro property names, with one entry per failing rule, each
                // holding a single message.
                Dictionary<string, List<string>> validationErrors = new Dictionary<string, List<string>>();

                if (!dadoFinanceiro.PlanoContaId.HasValue)
                    validationErrors.Add(nameof(dadoFinanceiro.PlanoContaId), new List<string> { "Informe uma Conta." });

                // Both ends are allowed: a date equal to MinDate or MaxDate passes, and any
                // earlier or later date fails.
                if (dadoFinanceiro.DataVencimento < MinDate || dadoFinanceiro.DataVencimento > MaxDate)
                    validationErrors.Add(nameof(dadoFinanceiro.DataVencimento), new List<string> { "Data de Venc./Pagto. fora do período " + Periodo.ToString("MMMM yyyy") + "." });

                // Zero and negative values both fail, in line with the asterisk on the field
                // label.
                if (dadoFinanceiro.ValorParcela <= 0)
                    validationErrors.Add(nameof(dadoFinanceiro.ValorParcela), new List<string> { "Informe o Valor da Parcela." });

                // With no account and ValorParcela 0, two entries are displayed and execution
                // falls through to return false. With no entries, the method returns true at once.
                if (validationErrors.Any())
                    customValidation?.DisplayErrors(validationErrors);
                else
                    return true;
            }
            catch (Exception ex)
            {
                // An exception here is reported, then treated as a failed validation by the final
                // return.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.error);
            }

            return false;
        }

        /// <summary>
        /// Método chamado quando o formulário é enviado para salvar os dados financeiros alterados.
        /// </summary>
        async Task BtSalvarClick()
        {
            try
            {
                // Raised before validation, so the flag is set even when the rules reject the
                // data; the finally block always clears it.
                progressBar = true;
                // No request is sent unless the custom rules pass. Their errors stay on screen and
                // the user remains on the page.
                if (ValidarCustom())
                {
                    // Sends the whole bound object, including the read-only Item and ValorLiquido
                    // as they were loaded.
                    ApiResponseDTO<bool> result = await _entradaDadoApiService.PutAsync(dadoFinanceiro);
                    if (result.IsSuccess)
                    {
                        // The success toast is raised before leaving, and the page goes back only
                        // after a successful save. A failed save stays here with a toast titled by
                        // CodeInTitle.
                        _notificationAppService.ShowToast("Sucesso", result.Message, EToastLevel.success);

                        // Navega de volta para a página anterior
                        await _js.InvokeVoidAsync("history.go", -1);
                    }
                    else
                        _notificationAppService.ShowToast(Conversion.CodeInTitle(result.StatusCode) ?? "", result.Message, Conversion.CodeInToastLevel(result.StatusCode));
                }
            }
            catch (Exception ex)
            {
                // Covers both validation and the request, reporting the message and inner
                // exception with the event name.
                _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.error);
            }
            finally
            {
                // Runs after success, failure, rejected validation or an exception, so Salvar is
                // re-enabled unless the page has already navigated away.
                progressBar = false;
            }
        }
    }
}
