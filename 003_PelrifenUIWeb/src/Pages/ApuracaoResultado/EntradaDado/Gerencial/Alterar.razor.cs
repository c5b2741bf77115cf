/*
 * Loads one management data record, identified by the Id and Item route values, into an editable
 * form, and then saves it back with a PUT. Initialization first derives the allowed emission-date
 * window from Periodo, then loads the selectable accounts, and then loads the record itself. A
 * failed API response is shown as a toast, and an exception is caught and shown as an error toast,
 * so the page still renders. Saving calls ValidarCustom before the PUT and returns to the previous
 * browser page on success. progressBar is raised while loading or saving and is cleared in finally
 * blocks.
 */
#pragma warning disable 1591

using System.Linq;
using Microsoft.JSInterop;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado.Gerencial
{
    [Microsoft.AspNetCore.Components.Route("/EntradaDado/Gerencial/Alterar/{Id:int}/{Item:int}/{NumeroLoja}/{Periodo:datetime}")]
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin, ApuracaoEditar")]
    public partial class Alterar : Microsoft.AspNetCore.Components.ComponentBase
    {
        [Microsoft.AspNetCore.Components.Parameter] public int Id { get; set; }
        [Microsoft.AspNetCore.Components.Parameter] public int Item { get; set; }
        [Microsoft.AspNetCore.Components.Parameter] public int LojaId { get; set; }
        [Microsoft.AspNetCore.Components.Parameter] public string NumeroLoja { get; set; }
        /// <summary>
        /// Periodo comes from the datetime-constrained route segment and feeds both the date window
        /// and the month-year text of the emission-date error.
        /// </summary>
        [Microsoft.AspNetCore.Components.Parameter] public System.DateTime Periodo { get; set; }

        [Microsoft.AspNetCore.Components.Inject] private Infrastructure.Services.ApiClient.Interface.IPlanoContaApiService _planoContaApiService { get; set; }
        [Microsoft.AspNetCore.Components.Inject] private Infrastructure.Services.ApiClient.Interface.IEntradaDadoApiService _entradaDadoApiService { get; set; }
        [Microsoft.AspNetCore.Components.Inject] private Pelrifen.UI.Web.AppServices.Services.NotificationAppService _notificationAppService { get; set; }
        [Microsoft.AspNetCore.Components.Inject] private Microsoft.JSInterop.IJSRuntime _js { get; set; }

        private bool progressBar;
 
        private Syncfusion.Blazor.DropDowns.SfComboBox<int?, Pelrifen.Domain.Dtos.PlanoContaEntradaDadoOutputDTO> cbPlanoConta { get; set; }
        private System.DateTime MinDate { get; set; }
        private System.DateTime MaxDate { get; set; }
        private Pelrifen.Domain.Entities.DadoGerencial dadoGerencial = new();
        
        private Pelrifen.UI.Web.Utils.CustomValidation customValidation;

        private System.Collections.Generic.IEnumerable<Pelrifen.Domain.Dtos.PlanoContaEntradaDadoOutputDTO> DataPlanoConta { get; set; }

        protected override async System.Threading.Tasks.Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                // The first item of the returned pair becomes the lower bound and the second the
                // upper bound, and ValidarCustom checks DataEmissao against both inclusively.
                var date = Pelrifen.Domain.Utils.Dates.RangeDate(Periodo);
                MinDate = date.Item1;
                MaxDate = date.Item2;
                
                // The accounts are loaded before the record, and the record is still loaded if
                // this call fails, which leaves DataPlanoConta null.
                var response2 = await _planoContaApiService.GetEntradaDadoAsync("A", "A", "E,A");

                 if (response2.IsSuccess) { DataPlanoConta = response2.Value; } 
                 else { _notificationAppService.ShowToast($"Status Code: {response2.StatusCode}", response2.Message, Pelrifen.Domain.Utils.Conversion.CodeInToastLevel(response2.StatusCode)); }
                
                var response = await _entradaDadoApiService.GetGerencialAsync(Id, Item);
                // On failure dadoGerencial keeps its freshly constructed empty instance, so the
                // form binds to default values.
                if (response.IsSuccess) { this.dadoGerencial = response.Value; }
                else 
                { 
                    _notificationAppService.ShowToast($"{Pelrifen.Domain.Utils.Conversion.CodeInTitle(response.StatusCode)}", response.Message, Pelrifen.Domain.Utils.Conversion.CodeInToastLevel(response.StatusCode));
                } 

            }
            catch (System.Exception ex) { _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", Pelrifen.Domain.Enums.EToastLevel.error); }
            finally { progressBar = false; }
        }

        private async System.Threading.Tasks.Task OnFilter(Syncfusion.Blazor.DropDowns.FilteringEventArgs args)
        {
            // This disables the combo box's built-in filtering, so only the query built below
            // decides which accounts are shown.
            args.PreventDefaultAction = true;
            Syncfusion.Blazor.Data.Query query = new Syncfusion.Blazor.Data.Query()
                .Where(new Syncfusion.Blazor.Data.WhereFilter() { Field = "Descricao", Operator = "contains", value = args.Text, IgnoreCase = true });
            // Empty text swaps in an unfiltered query so that the whole list returns. Typing
            // "caixa", for example, keeps accounts whose Descricao contains "Caixa" in any letter
            // case.
            query = (!string.IsNullOrEmpty(args.Text)) ? query : new Syncfusion.Blazor.Data.Query();
            await this.cbPlanoConta.FilterAsync(DataPlanoConta, query);
        }
        private bool ValidarCustom()
        {
            try
            {
                // Messages from an earlier attempt are cleared first, so a field the user has
                // corrected stops showing its old error.
                this.customValidation?.ClearErrors();
                var errors = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
                
                if(dadoGerencial.PlanoContaId == null) {
                    errors.Add("PlanoContaId", new System.Collections.Generic.List<string>() { "Informe uma Conta." } );
                }

                // Both ends are inclusive, so a DataEmissao exactly equal to MinDate or MaxDate
                // passes.
                if (dadoGerencial.DataEmissao < MinDate || dadoGerencial.DataEmissao > MaxDate) 
                { 
                    errors.Add("DataEmissao", new System.Collections.Generic.List<string>() { $"Data de Emissão fora do período {Periodo.ToString("MMMM yyyy")}." });
                }

                // A zero or negative installment value is rejected as missing.
                if (dadoGerencial.ValorParcela <= 0) 
                { 
                    errors.Add("ValorParcela", new System.Collections.Generic.List<string>() { "Informe o Valor da Parcela." });
                }

                if (errors.Any())
                {
                    // Errors are shown next to their field keys, and the method then falls through
                    // to return false.
                    this.customValidation?.DisplayErrors(errors);
                }
                else{ return true; }
            }
            catch (System.Exception ex) { _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> ValidarCustom", Pelrifen.Domain.Enums.EToastLevel.error); }
            
            // Reached when any check failed or an exception was thrown, and either way
            // BtSalvarClick skips the PUT.
            return false;
        }
        private async System.Threading.Tasks.Task BtSalvarClick()
        {
            try
            { 
                progressBar = true;
                // The record is sent only when every check passes; otherwise the displayed errors
                // stay and the progress bar is reset in finally.
                if (ValidarCustom()) 
                {
                    var response = await _entradaDadoApiService.PutAsync(dadoGerencial);
                    if(response.IsSuccess) 
                   { 
                    _notificationAppService.ShowToast("Sucesso", response.Message, Pelrifen.Domain.Enums.EToastLevel.success);
                    // Going back one step in the browser history runs only after a successful
                    // save, so after a failed save the user stays on the form.
                    await _js.InvokeVoidAsync("history.go", -1);
                   }
                    else{ _notificationAppService.ShowToast($"{Pelrifen.Domain.Utils.Conversion.CodeInTitle(response.StatusCode)}", response.Message, Pelrifen.Domain.Utils.Conversion.CodeInToastLevel(response.StatusCode)); }
                }
            }
            catch (System.Exception ex) { _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", Pelrifen.Domain.Enums.EToastLevel.error); }
            finally { progressBar = false; }
        }
    }
}
#pragma warning restore 1591
