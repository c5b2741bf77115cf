/*
 * Backs an admin page that lists store records in a Syncfusion grid and lets the user edit,
 * deactivate, reactivate or export them. On start it loads the status and type lookup lists, then
 * calls Filtrar to fill Data from the API service. The grid's select and deselect events keep
 * SelectedDataItem up to date, and the button handlers read it. Deactivate and reactivate first
 * check the row's status, then open a dialog whose confirm handler calls the API, reloads the list
 * through Filtrar and hides the dialog. Most handlers catch exceptions and show them as error
 * toasts.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;

namespace Pelrifen.UI.Web.Pages.Admin.Loja;

public partial class Index
{
    private SfGrid<EmpresaOutputDTO> Grid;
    private DialogBox DgInativar;
    private DialogBox DgReativar;
    /// <summary>
    /// Set to true while initialisation runs; the finally block clears it so the indicator goes
    /// away even when loading fails.
    /// </summary>
    private bool progressBar;
    [Inject] private IEmpresaApiService _empresaApiService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }
    [Inject] private IJSRuntime _js { get; set; }
    
    /// <summary>
    /// Stays null until the first successful Filtrar; a failed fetch leaves the previous list in
    /// place.
    /// </summary>
    private List<EmpresaOutputDTO>? Data { get; set; }
    /// <summary>
    /// Set by GridRowSelect and cleared by GridRowDeselect; every action button reads it.
    /// </summary>
    private EmpresaOutputDTO? SelectedDataItem { get; set; }
    private IEnumerable<LojaAuxiliaryData> DataStatusAll { get; set; }
    private IEnumerable<LojaAuxiliaryData> DataTipo { get; set; }
    private string AutorizacaoId { get; set; }
    string[] GroupedColumns = new string[] { "Id" };
    string defaultFilter = "A";

    protected override async Task OnInitializedAsync()
    {
		try
		{
            progressBar = true;
            
            DataStatusAll = LojaAuxiliaryData.StatusAll();  
            DataTipo = LojaAuxiliaryData.Tipo();
            
            // Filtrar catches its own exceptions, so this catch mostly covers failures in the
            // lookup calls above.
            await Filtrar();		
        }
		catch (Exception ex)
		{
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Danger);
        }
        finally
		{
            progressBar = false;
        }
    }

    public void GridRowSelect(RowSelectEventArgs<EmpresaOutputDTO> Args)
    {
        SelectedDataItem = Args.Data;
    }
    
    public void GridRowDeselect(RowDeselectEventArgs<EmpresaOutputDTO> Args)
    {
        SelectedDataItem = null;
    }

    private async Task Filtrar()
    {
        try
        {
            // The first two arguments are left at their defaults and both code lists are fixed, so
            // every reload asks for the same set of records.
            var restresponse = await _empresaApiService.GetAsync(default, default, "X,L,C,D,E,K", "A,B,C,I");	
            if(restresponse.IsSuccess)
            {		
                Data = restresponse.Value.ToList();
            }
            else
            { 
                // The toast title comes from the status code, or is empty when CodeInTitle returns
                // null.
                _notificationAppService.ShowToast(restresponse.StatusCode.CodeInTitle() ?? "", restresponse.Message, restresponse.StatusCode.CodeInToastLevel());    
            }
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Danger);
        }                  
    }

    private void BtAlterarClick()
	{
        // With no row selected, both segments come out empty, which gives "/Admin/Loja/Alterar//".
        var url = $"/Admin/Loja/Alterar/{SelectedDataItem?.Id}/{SelectedDataItem?.LojaId}";
        // Passing false for forceLoad keeps navigation client-side instead of reloading the whole
        // page.
        _navigation.NavigateTo($"{url}", false);
    }

    private void BtInativarClick()
    {
        try
		{
            // If no row is selected, reading Status throws and the catch below shows it as a
            // toast. "C" and "X" share one message, "B" and "I" each have their own, and any other
            // status opens the confirmation dialog; the API call waits for the confirm handler.
            switch (SelectedDataItem.Status) 
            {
            case "C":
            case "X":                    
                _notificationAppService.ShowToast("Ação não permitida", $"O Contrato selecionado está cancelado.", EToastLevel.Warning);	
                break;
            case "B":                    
                _notificationAppService.ShowToast("Ação não permitida", $"O Contrato selecionado já está bloqueado.", EToastLevel.Warning);	
                break;
            case "I":                    
                _notificationAppService.ShowToast("Ação não permitida", $"A Loja selecionada já está inativo.", EToastLevel.Warning);	
                break;
            default:
                DgInativar.Exibir();
                break;
            }
        }
        catch (Exception ex)
		{
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtInativarClick", EToastLevel.Danger);		
        } 
	}

    private async Task BtInativarConfirmarClick()
	{
        try
		{
            // Sends the Id and LojaId of the row that is selected when the user confirms, together
            // with AutorizacaoId.
            var restresponse = await _empresaApiService.PutInativarAsync(SelectedDataItem.Id, SelectedDataItem.LojaId, AutorizacaoId);			
            if(restresponse.IsSuccess)
            {
                _notificationAppService.ShowToast("Sucesso", restresponse.Message, EToastLevel.Success); 
                // Reloads after a success so the grid shows the new status.
                await Filtrar();
            }
            else
            { 
                _notificationAppService.ShowToast(restresponse.StatusCode.CodeInTitle() ?? "", restresponse.Message, restresponse.StatusCode.CodeInToastLevel());    
            }            
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtInativarConfirmarClick", EToastLevel.Danger);
        } 
        finally
		{
            // In the finally block the dialog closes whether the call succeeded, was rejected or
            // threw.
            DgInativar.Ocultar();
        }            
    }

    private void BtInativarCancelarClick()
	{
		DgInativar.Ocultar();
    }

    private void BtReativarClick()
	{
		try
		{
            // Only status "A" blocks reactivation; every other status, including the cancelled
            // ones, opens the dialog.
            if (SelectedDataItem.Status == "A")
            {
                _notificationAppService.ShowToast("Ação não permitida", $"O Contrato selecionado já está ativo.", EToastLevel.Warning);	
            }
            else
            {
                DgReativar.Exibir();
            }
        }
        catch (Exception ex)
		{
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtReativarClick", EToastLevel.Danger);		
        } 
	}
	
	private async Task BtReativarConfirmarClick()
	{
        try
		{
            // Works like the deactivate confirm: on success it shows a toast and reloads, on
            // rejection it shows the API's message.
            var restresponse = await _empresaApiService.PutReativarAsync(SelectedDataItem.Id, SelectedDataItem.LojaId, AutorizacaoId);			
            if(restresponse.IsSuccess)
            {
                _notificationAppService.ShowToast("Sucesso", restresponse.Message, EToastLevel.Success); 
                await Filtrar();
            }
            else
            { 
                _notificationAppService.ShowToast(restresponse.StatusCode.CodeInTitle() ?? "", restresponse.Message, restresponse.StatusCode.CodeInToastLevel());    
            }            
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtReativarConfirmarClick", EToastLevel.Danger);
        } 
        finally
		{
            DgReativar.Ocultar();
        }            
    }

    private void BtReativarCancelarClick()
	{
		DgReativar.Ocultar();
    }
    
    private async Task BtExportarClick()
    {
        ExcelExportProperties ExportProperties = new ExcelExportProperties();
        // AllPages exports every grid row, not only the page on screen.
        ExportProperties.ExportType = ExportType.AllPages;
        // The name carries today's date as day, month and four-digit year with no separators.
        ExportProperties.FileName = $"Lojas{DateTime.Today:ddMMyyyy}.xlsx";
        await this.Grid.ExportToExcelAsync(ExportProperties);
    }
}
