/*
 * Blazor page that edits one Orcamento record, chosen by the integer Id in its route and open only
 * to the listed roles. OnInitializedAsync loads the record through IOrcamentoApiService, copies
 * its store number, and narrows the status choices according to the status it already has.
 * BuildRenderTree and BuildFormContent build the form by hand, binding Syncfusion inputs directly
 * to the shared orcamento field. A valid submit runs BtSalvarClick, which PUTs that same object
 * and goes back to the list on success. API errors and exceptions appear as toasts, and the
 * progressBar flag drives the progress indicator and the Save button's disabled state during each
 * call.
 */
using System.Linq.Expressions;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace Pelrifen.UI.Web.Pages.Controladoria.Orcamento;

/// <summary>
/// The {Id:int} constraint lets only integer segments reach this page, and that segment fills the
/// Id parameter.
/// </summary>
[Authorize(Roles = "Admin, ComercialEditar")]
[Route("/Orcamento/Alterar/{Id:int}")]
public class Alterar : ComponentBase
{
    /// <summary>
    /// Read only in OnInitializedAsync, where it picks the record to load.
    /// </summary>
    [Parameter] public int Id { get; set; }

    [Inject] private IOrcamentoApiService OrcamentoApiService { get; set; } = null!;
    [Inject] private NotificationAppService NotificationAppService { get; set; } = null!;
    /// <summary>
    /// Used both after a successful save and by Cancel, and both go to the same list route.
    /// </summary>
    [Inject] private NavigationManager _navigation { get; set; } = null!;

    /// <summary>
    /// Set to true around each API call and cleared in a finally block. Its render-time value feeds
    /// the ProgressBar's Exibir parameter and the Save button's Disabled parameter.
    /// </summary>
    private bool progressBar;

    /// <summary>
    /// Copy of orcamento.Empresa.NumeroLoja taken at load time for the read-only Loja box. Writes
    /// through its ValueChanged do not reach orcamento.
    /// </summary>
    private string NumeroLoja { get; set; }
    /// <summary>
    /// Stays null until a load succeeds, and also for any status other than A, C, E or R. In those
    /// cases the status drop-down gets a null DataSource.
    /// </summary>
    private IEnumerable<OrcamentoAuxiliaryData>? DataStatus { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;
            // Runs after Blazor's first render, which is drawn with the default orcamento created
            // at the field declaration.
            ApiResponseDTO<Domain.Entities.Orcamento?> apiResult = await OrcamentoApiService.GetAsync(Id);

            if (apiResult.IsSuccess)
            {
                // Replaces the placeholder instance, so every binding and the later PutAsync work
                // on the loaded record.
                this.orcamento = apiResult.Value!;
                // If Empresa is null this throws, and the catch block below reports it as a toast.
                NumeroLoja = orcamento.Empresa.NumeroLoja;
                // Limits which statuses the drop-down offers, based on the loaded status. A record
                // in E may move to R, while A, C and R can only keep their own value.
                switch (orcamento.Status)
                {
                    case "A":
                        DataStatus = OrcamentoAuxiliaryData.Status().Where(x => x.Id == "A");
                        break;
                    case "C":
                        DataStatus = OrcamentoAuxiliaryData.Status().Where(x =>
                            "C".Contains(x.Id));
                        break;
                    case "E":
                        // This is a substring test on the text "E,R", not a list lookup, so an Id
                        // of "E" or "R" passes, as would any other substring of it.
                        DataStatus = OrcamentoAuxiliaryData.Status()
                            .Where(x => "E,R".Contains(x.Id));
                        break;
                    case "R":
                        DataStatus = OrcamentoAuxiliaryData.Status().Where(x =>
                            "R".Contains(x.Id));
                        break;
                }

                // Skips the failure toast. The finally block still clears progressBar.
                return;
            }

            // The title and toast level come from the HTTP status code, and the title falls back
            // to an empty string when CodeInTitle returns null.
            NotificationAppService.ShowToast(
                Conversion.CodeInTitle(apiResult.StatusCode) ?? "",
                apiResult.Message,
                Conversion.CodeInToastLevel(apiResult.StatusCode)
            );
        }
        catch (Exception e)
        {
            // The text joins the message, the inner exception and the name of the lifecycle event
            // with markup tags, so the toast shows where the failure happened.
            NotificationAppService.ShowToast("Erro",
                $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized",
                Domain.Enums.EToastLevel.Error);
        }
        finally
        {
            // Runs on success, on the early return and after the catch, so the indicator is
            // cleared on every path.
            progressBar = false;
        }
    }

    /// <summary>
    /// Starts as a new instance, so the first render, which happens before the load completes,
    /// gives EditForm a non-null Model and lets the bindings read its properties.
    /// </summary>
    private Domain.Entities.Orcamento orcamento = new();

    /// <summary>
    /// Wired to EditForm's OnValidSubmit, so it runs only after DataAnnotations validation on
    /// orcamento succeeds.
    /// </summary>
    private async Task BtSalvarClick()
    {
        try
        {
            progressBar = true;

            // Sends the whole edited object, including fields changed by the Copiar button and the
            // numeric boxes.
            ApiResponseDTO<bool> apiResult = await OrcamentoApiService.PutAsync(orcamento);

            if (apiResult.IsSuccess)
            {
                NotificationAppService.ShowToast("Sucesso",
                    apiResult.Message,
                    Domain.Enums.EToastLevel.Success);

                // The false arguments mean no forced page reload and no history replacement: a
                // client-side navigation that pushes a history entry.
                _navigation.NavigateTo("/Orcamento", false, false);
                // Leaves before the failure toast. The finally block still resets progressBar.
                return;
            }

            NotificationAppService.ShowToast(
                Conversion.CodeInTitle(apiResult.StatusCode) ?? "",
                apiResult.Message,
                Conversion.CodeInToastLevel(apiResult.StatusCode)
            );
        }
        catch (Exception ex)
        {
            NotificationAppService.ShowToast("Erro",
                $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick",
                Domain.Enums.EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals, so Blazor's diff can match frames between renders; each
    /// one must stay tied to its source position.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Orçamento | <b>Alterar</b></span></div>\n\n");

        builder.OpenComponent<ProgressBar>(1);
        builder.AddComponentParameter(2, "Exibir", progressBar);
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "container mt-3");
        builder.OpenComponent<EditForm>(5);
        builder.AddComponentParameter(6, "Model", orcamento);
        // The EditContext argument is ignored, and the callback is bound to this component, so the
        // component rerenders after the save completes.
        builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(BtSalvarClick)));
        // The lambda discards the EditContext and hands back BuildFormContent as the form body.
        // That method has its own fragment, so its sequence numbers start again at zero.
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // Makes EditForm check the data annotations on orcamento, and it feeds the
        // ValidationMessage components placed after Status, Meta de Venda and Observação.
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "row");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-md-12");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "card");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "card-header");
        builder.OpenComponent<HeaderDocs>(9);
        builder.AddComponentParameter(10, "Title", "Dados");
        builder.AddComponentParameter(11, "Parameter", "orcamento#2-toc-title");
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "card-body");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "row");

        // ID
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "col-12 col-lg-4");
        builder.OpenComponent<SfNumericTextBox<int>>(18);
        // The "d4" format pads to four digits, so Id 42 shows as 0042. The box is read-only, so
        // its ValueChanged setter is not reached by typing.
        builder.AddComponentParameter(19, "Format", "d4");
        builder.AddComponentParameter(20, "ShowSpinButton", false);
        builder.AddComponentParameter(21, "Readonly", true);
        builder.AddComponentParameter(22, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(23, "Placeholder", "ID:");
        builder.AddComponentParameter(24, "Value", orcamento.Id);
        builder.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<int>(this, value => orcamento.Id = value));
        builder.AddComponentParameter(26, "ValueExpression", (Expression<Func<int>>)(() => orcamento.Id));
        builder.CloseComponent();
        builder.CloseElement();

        // Loja
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "col-12 col-lg-4 mt-2 mt-lg-0");
        builder.OpenComponent<SfTextBox>(29);
        builder.AddComponentParameter(30, "Type", InputType.Text);
        builder.AddComponentParameter(31, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(32, "Placeholder", "Loja:");
        builder.AddComponentParameter(33, "Readonly", true);
        builder.AddComponentParameter(34, "Value", NumeroLoja);
        builder.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NumeroLoja = value));
        builder.AddComponentParameter(36, "ValueExpression", (Expression<Func<string>>)(() => NumeroLoja));
        builder.CloseComponent();
        builder.CloseElement();

        // Status
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "col-12 col-lg-4 mt-2 mt-lg-0");
        builder.OpenComponent<SfDropDownList<string, OrcamentoAuxiliaryData>>(39);
        builder.AddComponentParameter(40, "PopupHeight", "230px");
        // Null until a load succeeds, which leaves the drop-down without options on the first
        // render.
        builder.AddComponentParameter(41, "DataSource", DataStatus);
        builder.AddComponentParameter(42, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(43, "Placeholder", "Status:*");
        builder.AddComponentParameter(44, "Value", orcamento.Status);
        builder.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<string>(this, value => orcamento.Status = value));
        builder.AddComponentParameter(46, "ValueExpression", (Expression<Func<string>>)(() => orcamento.Status));
        // Maps each OrcamentoAuxiliaryData item's Descricao to the shown text and its Id to the
        // value, so the chosen Id is written to orcamento.Status.
        builder.AddComponentParameter(47, "ChildContent", (RenderFragment)(fieldsBuilder =>
        {
            fieldsBuilder.OpenComponent<DropDownListFieldSettings>(48);
            fieldsBuilder.AddComponentParameter(49, "Text", "Descricao");
            fieldsBuilder.AddComponentParameter(50, "Value", "Id");
            fieldsBuilder.AddComponentParameter(51, "IconCss", "Image");
            fieldsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.OpenComponent<ValidationMessage<string>>(52);
        builder.AddComponentParameter(53, "For", (Expression<Func<string>>)(() => orcamento.Status));
        builder.CloseComponent();
        builder.CloseElement();

        // Período
        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "class", "col-12 col-lg-3 mt-2");
        builder.OpenComponent<SfDatePicker<DateTime>>(56);
        // With Start and Depth both set to Year, the picker offers months only, and the format
        // shows the full month name and the year. The picker is read-only.
        builder.AddComponentParameter(57, "Format", "MMMM yyyy");
        builder.AddComponentParameter(58, "Start", CalendarView.Year);
        builder.AddComponentParameter(59, "Depth", CalendarView.Year);
        builder.AddComponentParameter(60, "Readonly", true);
        builder.AddComponentParameter(61, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(62, "Placeholder", "Período:*");
        builder.AddComponentParameter(63, "Value", orcamento.Periodo);
        builder.AddComponentParameter(64, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => orcamento.Periodo = value));
        builder.AddComponentParameter(65, "ValueExpression", (Expression<Func<DateTime>>)(() => orcamento.Periodo));
        builder.CloseComponent();
        builder.CloseElement();

        // Desembolso
        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class", "col-12 col-lg-3 mt-2");
        // The shared helper emits the numeric box. The setter lambda and expression point it at
        // orcamento.Desembolso.
        AddDecimalTextBox(builder, "Desembolso (período):", orcamento.Desembolso,
            value => orcamento.Desembolso = value, () => orcamento.Desembolso);
        builder.CloseElement();

        // Margem média
        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "col-12 col-lg-3 mt-2");
        AddDecimalTextBox(builder, "Margem (média):", orcamento.MargemMedia,
            value => orcamento.MargemMedia = value, () => orcamento.MargemMedia);
        builder.CloseElement();

        // Ponto de equilíbrio
        builder.OpenElement(70, "div");
        builder.AddAttribute(71, "class", "col-12 col-lg-3 mt-2");
        // Plain disabled input, not bound: it shows PontoEquilibrio formatted as currency with two
        // decimals in the current culture, and it refreshes only when the component rerenders.
        builder.AddMarkupContent(72, "<small>Ponto de Equilíbrio:</small>\n");
        builder.OpenElement(73, "input");
        builder.AddAttribute(74, "class", "form-control form-control-sm");
        builder.AddAttribute(75, "value", orcamento.PontoEquilibrio.ToString("c2"));
        // AddAttribute with no value writes a boolean attribute, so the browser sees it as
        // present.
        builder.AddAttribute(76, "disabled");
        builder.AddAttribute(77, "readonly");
        builder.CloseElement();
        builder.CloseElement();

        // Faturamento base
        builder.OpenElement(78, "div");
        builder.AddAttribute(79, "class", "col-12 col-lg-3 mt-2");
        AddDecimalTextBox(builder, "Faturamento Base:", orcamento.FaturamentoBase,
            value => orcamento.FaturamentoBase = value, () => orcamento.FaturamentoBase);
        builder.CloseElement();

        // Taxa de crescimento
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "col-12 col-lg-3 mt-2");
        AddDecimalTextBox(builder, "Taxa Crescimento:", orcamento.TaxaCrescimento,
            value => orcamento.TaxaCrescimento = value, () => orcamento.TaxaCrescimento);
        builder.CloseElement();

        // Meta sugerida, com botão para copiar para a meta de venda
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "col-12 col-lg-3 mt-2");
        builder.AddMarkupContent(84, "<small>Meta Sugerida:</small>\n");
        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "input-group input-group-sm");
        builder.OpenElement(87, "input");
        builder.AddAttribute(88, "class", "form-control form-control-sm");
        builder.AddAttribute(89, "value", orcamento.MetaSugerida.ToString("c2"));
        builder.AddAttribute(90, "disabled");
        builder.AddAttribute(91, "readonly");
        builder.AddAttribute(92, "aria-describedby", "btn-copy");
        builder.CloseElement();
        builder.OpenElement(93, "button");
        builder.AddAttribute(94, "class", "btn btn-outline-success icon-btn-copiar");
        builder.AddAttribute(95, "id", "btn-copy");
        builder.AddAttribute(96, "type", "button");
        builder.AddAttribute(97, "title", "Copiar");
        // Copies the suggested target into MetaVenda. The lambda captures this component, so
        // Blazor rerenders it afterwards and the Meta de Venda box shows the copied value. The
        // button's type of "button" keeps the click from submitting the form.
        builder.AddAttribute(98, "onclick", new Action(() => orcamento.MetaVenda = orcamento.MetaSugerida));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Previsão de lucro
        builder.OpenElement(99, "div");
        builder.AddAttribute(100, "class", "col-12 col-lg-3 mt-2");
        builder.AddMarkupContent(101, "<small>Previsão de Lucro:</small>\n");
        builder.OpenElement(102, "input");
        builder.AddAttribute(103, "class", "form-control form-control-sm");
        builder.AddAttribute(104, "value", orcamento.PrevisaoLucro.ToString("c2"));
        builder.AddAttribute(105, "disabled");
        builder.AddAttribute(106, "readonly");
        builder.CloseElement();
        builder.CloseElement();

        // Meta de venda
        builder.OpenElement(107, "div");
        builder.AddAttribute(108, "class", "col-12 col-lg-3 mt-2");
        AddDecimalTextBox(builder, "Meta de Venda*:", orcamento.MetaVenda,
            value => orcamento.MetaVenda = value, () => orcamento.MetaVenda);
        // Shows annotation errors for MetaVenda under its box.
        builder.OpenComponent<ValidationMessage<decimal>>(109);
        builder.AddComponentParameter(110, "For", (Expression<Func<decimal>>)(() => orcamento.MetaVenda));
        builder.CloseComponent();
        builder.CloseElement();

        // Observação
        builder.OpenElement(111, "div");
        builder.AddAttribute(112, "class", "col-12 col-lg-9 mt-2");
        builder.OpenComponent<SfTextBox>(113);
        builder.AddComponentParameter(114, "Type", InputType.Text);
        builder.AddComponentParameter(115, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(116, "Placeholder", "Observação:");
        builder.AddComponentParameter(117, "Value", orcamento.Observacao);
        builder.AddComponentParameter(118, "ValueChanged", EventCallback.Factory.Create<string>(this, value => orcamento.Observacao = value));
        builder.AddComponentParameter(119, "ValueExpression", (Expression<Func<string>>)(() => orcamento.Observacao));
        builder.CloseComponent();
        // Shows annotation errors for Observacao.
        builder.OpenComponent<ValidationMessage<string>>(120);
        builder.AddComponentParameter(121, "For", (Expression<Func<string>>)(() => orcamento.Observacao));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement(); // row
        builder.CloseElement(); // card-body
        builder.CloseElement(); // card
        builder.CloseElement(); // col-md-12

        // Rodapé com os botões
        builder.OpenElement(122, "div");
        builder.AddAttribute(123, "class", "col-md-12 mt-2 mb-2");
        builder.OpenElement(124, "div");
        builder.AddAttribute(125, "class", "card");
        builder.OpenElement(126, "div");
        builder.AddAttribute(127, "class", "card-footer");
        builder.OpenElement(128, "div");
        builder.AddAttribute(129, "class", "row row-cols-auto d-flex flex-row-reverse");
        builder.OpenElement(130, "div");

        builder.OpenComponent<SfButton>(131);
        // Submitting runs EditForm validation and then BtSalvarClick. Because Disabled follows
        // progressBar, the button is disabled while a save is pending once Blazor rerenders.
        builder.AddComponentParameter(132, "type", "submit");
        builder.AddComponentParameter(133, "CssClass", "e-primary");
        builder.AddComponentParameter(134, "IconCss", "icon-btn icon-btn-salvar");
        builder.AddComponentParameter(135, "Disabled", progressBar);
        builder.AddComponentParameter(136, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(137, "Salvar")));
        builder.CloseComponent();

        builder.OpenComponent<SfButton>(138);
        // Leaves for the list without calling PutAsync, so edits held in orcamento are not sent.
        builder.AddComponentParameter(139, "type", "reset");
        builder.AddComponentParameter(140, "CssClass", "e-secundary");
        builder.AddComponentParameter(141, "IconCss", "icon-btn icon-btn-cancelar");
        builder.AddComponentParameter(142, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _navigation.NavigateTo("/Orcamento", false, false)));
        builder.AddComponentParameter(143, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(144, "Cancelar")));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Closes the row div opened at the start of BuildFormContent, which wraps both the data
        // card and the footer.
        builder.CloseElement(); // row
    }

    /// <summary>
    /// One helper serves every editable decimal field. The caller passes the current value, a
    /// setter and an expression pointing at the same property. The "n2" format shows two decimals
    /// with group separators, so 1234.5 appears as 1,234.50 in an en-US culture. Min sets the lower
    /// bound to zero.
    /// </summary>
    private void AddDecimalTextBox(RenderTreeBuilder builder, string placeholder, decimal value,
        Action<decimal> setValue, Expression<Func<decimal>> valueExpression)
    {
        builder.OpenComponent<SfNumericTextBox<decimal>>(0);
        builder.AddComponentParameter(1, "Format", "n2");
        builder.AddComponentParameter(2, "Min", decimal.Zero);
        builder.AddComponentParameter(3, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(4, "Placeholder", placeholder);
        builder.AddComponentParameter(5, "Value", value);
        // Binds the setter to this component, so each value change triggers a rerender.
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<decimal>(this, setValue));
        builder.AddComponentParameter(7, "ValueExpression", valueExpression);
        builder.CloseComponent();
    }
}
