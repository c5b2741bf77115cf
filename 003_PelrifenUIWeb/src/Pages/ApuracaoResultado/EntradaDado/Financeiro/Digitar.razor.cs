/*
 * Code-behind for a Blazor form that enters one financial record for a given entry, store and
 * period. On initialization it loads the account options, works out the allowed date range from
 * Periodo and prefills the record with the route parameters. The account combo box filters that
 * loaded list locally as the user types. Saving validates the record, posts it, and then either
 * resets the form for another entry or goes back one step in browser history. progressBar is
 * raised during the async work and lowered in each finally block.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Syncfusion.Blazor.DropDowns;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado.Financeiro
{
    public partial class Digitar
    {
        [Inject] private IPlanoContaApiService _planoContaApiService { get; set; } = default!;
        [Inject] private IEntradaDadoApiService _entradaDadoApiService { get; set; } = default!;
        [Inject] private NotificationAppService _notificationAppService { get; set; } = default!;
        [Inject] private IJSRuntime _js { get; set; } = default!;

        private bool progressBar = false;
        private DadoFinanceiro dadoFinanceiro = new();
        private CustomValidation? customValidation;

        [Parameter] public int Id { get; set; }
        [Parameter] public int LojaId { get; set; }
        [Parameter] public string NumeroLoja { get; set; } = default!;
        [Parameter] public DateTime Periodo { get; set; }
        private SfComboBox<int?, PlanoContaEntradaDadoOutputDTO>? cbPlanoConta { get; set; } = default!;
        private DateTime MinDate { get; set; }
        private DateTime MaxDate { get; set; }
        private EditContext? EditFormContext { get; set; }
        private IEnumerable<PlanoContaEntradaDadoOutputDTO>? DataPlanoConta { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // The form is bound through this EditContext to this exact dadoFinanceiro
                // instance, so it has to be rebuilt whenever the instance is replaced, as in
                // BtSalvarClick.
                EditFormContext = new EditContext(dadoFinanceiro);

                progressBar = true;

                var planosContas = await _planoContaApiService.GetEntradaDadoAsync("A", "A", "F,A");
                // If the call fails, DataPlanoConta stays null and the combo has no options, but
                // initialization still goes on to prefill the record.
                if (planosContas.IsSuccess) { DataPlanoConta = planosContas.Value; }
                else { _notificationAppService.ShowToast(Conversion.CodeInTitle(planosContas.StatusCode) ?? "", planosContas.Message, Conversion.CodeInToastLevel(planosContas.StatusCode)); }

                // RangeDate returns a (min, max) pair. Both bounds are kept for ValidarCustom, and
                // the due date defaults to the upper bound.
                var rangeDate = Dates.RangeDate(Periodo);
                MinDate = rangeDate.Item1;
                MaxDate = rangeDate.Item2;

                dadoFinanceiro.EntradaDadoId = Id;
                dadoFinanceiro.LojaId = LojaId;
                dadoFinanceiro.DataVencimento = rangeDate.Item2;
            }
            catch (Exception er)
            {
                _notificationAppService.ShowToast("Erro", $"{er.Message}<br>{er.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }

        private async Task OnFilter(FilteringEventArgs args)
        {
            // Turns off the combo's built-in filtering, so filtering runs only through FilterAsync
            // over the list loaded in OnInitializedAsync.
            args.PreventDefaultAction = true;

            var query = new Syncfusion.Blazor.Data.Query().Where(new Syncfusion.Blazor.Data.WhereFilter()
            {
                Field = "Descricao",
                Operator = "contains",
                value = args.Text,
                IgnoreCase = true
            });

            // With empty text, the "contains" query is replaced by a blank Query, so clearing the
            // box shows every loaded account again.
            query = !string.IsNullOrEmpty(args.Text) ? query : new Syncfusion.Blazor.Data.Query();
            await this.cbPlanoConta.FilterAsync(DataPlanoConta, query);
        }

        /// <summary>
        /// Returns true only when no rule fails. Failures are shown through customValidation, keyed
        /// by property name so each message appears at its field. An exception shows a toast and
        /// also returns false.
        /// </summary>
        private bool ValidarCustom()
        {
            try
            {
                customValidation?.ClearErrors();

                var errors = new Dictionary<string, List<string>>();

                if (!dadoFinanceiro.PlanoContaId.HasValue) { errors.Add("PlanoContaId", new List<string> { "Informe uma Conta." }); }
                // Both bounds are inclusive: a date equal to MinDate or MaxDate passes, and
                // anything outside fails.
                if (dadoFinanceiro.DataVencimento < MinDate || dadoFinanceiro.DataVencimento > MaxDate) { errors.Add("DataVencimento", new List<string> { $"Data de Venc./Pagto. fora do período {Periodo.ToString("MMMM yyyy")}." }); }
                // A value of 0 fails here just like a negative one.
                if (dadoFinanceiro.ValorParcela <= 0) { errors.Add("ValorParcela", new List<string> { "Informe o Valor da Parcela." }); }

                if (errors.Any()) { customValidation?.DisplayErrors(errors); }
                else { return true; }
            }
            catch (Exception er)
            {
                _notificationAppService.ShowToast("Erro", $"{er.Message}<br>{er.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
            }

            return false;
        }

        /// <summary>
        /// Only opcaoSalvar "continuar" keeps the user on the form. Any other value goes back to
        /// the previous page after a successful post.
        /// </summary>
        private async Task BtSalvarClick(string opcaoSalvar)
        {
            try
            {
                progressBar = true;

                if (ValidarCustom())
                {
                    var response = await _entradaDadoApiService.PostAsync(dadoFinanceiro);
                    if (response.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.Success);

                        if (opcaoSalvar == "continuar")
                        {
                            // A fresh record clears the entered fields but keeps the entry and
                            // store ids and the default due date. The new EditContext drops the
                            // old validation state.
                            dadoFinanceiro = new DadoFinanceiro();
                            dadoFinanceiro.EntradaDadoId = Id;
                            dadoFinanceiro.LojaId = LojaId;
                            dadoFinanceiro.DataVencimento = Dates.RangeDate(Periodo).Item2;
                            EditFormContext = new EditContext(dadoFinanceiro);
                        }
                        else { await _js.InvokeVoidAsync("history.go", -1); }
                    }
                    else { _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode)); }
                }
            }
            catch (Exception er)
            {
                _notificationAppService.ShowToast("Erro", $"{er.Message}<br>{er.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Error);
            }
            finally
            {
                // Runs on every path, including failed validation and exceptions, so the progress
                // bar never stays on.
                progressBar = false;
            }
        }
    }
}
