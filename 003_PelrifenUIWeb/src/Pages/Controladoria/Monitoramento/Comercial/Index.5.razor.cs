/*
 * Drives a commercial monitoring grid page. A filter dialog collects stores, a date range, a
 * report type code and a detail flag. Confirming validates the filter, hides the dialog, reloads
 * the grid and saves the filter as JSON in session storage. Filtrar sets column visibility, frozen
 * columns and grouping for the chosen type before it fetches rows; type "Y" caches the full
 * day-by-segment set and shows one segment at a time through a dropdown. During Excel export the
 * aggregate handler stores footer sums in fields so that later derived columns (ticket, margins,
 * performance) can be computed from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Extensions;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using ChangeEventArgs = Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, string>;
using ClickEventArgs = Syncfusion.Blazor.Buttons.ClickEventArgs;

namespace Pelrifen.UI.Web.Pages.Controladoria.Monitoramento.Comercial;

[Authorize(Roles = "Admin, Comercial, ComercialEditar")]
[Route("/Monitoramento/Comercial")]
public partial class Index
{
    [Inject] private IEmpresaApiService _empresaApiService { get; set; }
    [Inject] private IMonitoramentoComercialApiService _monitoramentoComercialApiService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }
    [Inject] private IJSRuntime _js { get; set; }
    /// <summary>
    /// Filter dialog reference; the confirm and cancel handlers hide it through Ocultar.
    /// </summary>
    DialogBox DgFiltrar;
    /// <summary>
    /// Used with null-conditional calls, so while it is unset, validation errors are not shown but
    /// validation still fails.
    /// </summary>
    Pelrifen.UI.Web.Utils.CustomValidation customValidation;
    /// <summary>
    /// Filter edited in the dialog; Filtrar reads its type and detail flag, and it is serialized to
    /// session storage after a confirmed search.
    /// </summary>
    MonitoramentoComercialFilter SelectedFilter = new();
    /// <summary>
    /// Grouping switch set by Filtrar for each report type: on for A, C, S and Z, off for D, L, M
    /// and Y.
    /// </summary>
    bool SetGroup = false;
    /// <summary>
    /// Starts true but Filtrar overwrites it on every search based on the date range and type.
    /// </summary>
    bool VisibleSaldoCompraAcumulado { get; set; } = true;
    /// <summary>
    /// Field names the grid groups by; Filtrar sets an empty array when grouping is off.
    /// </summary>
    string[] GroupedColumns = new string[] { };

    void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
    {
      // Replaces the store list rather than merging, so an empty selection leaves an empty list,
      // which ValidarCustom rejects.
      SelectedFilter.LojasId = empresaLojaOutputDto.Select(x => x.LojaId).ToList();
    }

    public void ChangeMercadologico(ChangeEventArgs args)
    {
      try
      {
        // The segment dropdown is disabled while the rows are filtered, and the finally block
        // re-enables it even if filtering throws.
        DisabledDDLMercadologico = true;
        // Shows only the rows of the chosen segment out of the full set cached by Filtrar for type
        // "Y".
        Data = DataMercadologicoDia.Where(x => x.Mercadologico == args.Value).ToList();
      }
      finally
      {
        DisabledDDLMercadologico = false;
      }
    }

    async Task Filtrar(MonitoramentoComercialFilter filter)
    {
      try
      {
        ExibirNumeroLojaFiltro(SelectedFilter.LojasId);
        // Clears all three data sets so the grid does not show rows from the previous type while
        // the API call is awaited.
        Data = null;
        DataMercadologico = null;
        DataMercadologicoDia = null;
        // An unknown type code matches no case, so every flag set inside the switch keeps its
        // previous value.
        switch (filter.Tipo)
        {
          //TOTAL
          case "A":
            // Total view: grouped by store number, then by date, while both of those columns stay
            // hidden; the frozen flags are not set here and keep their previous values.
            VisibleDDLMercadologico = false;
            VisibleNumeroLoja = false;
            VisibleDezena = false;
            VisibleData = false;
            VisibleMercadologico = true;
            VisibleComprador = false;
            VisibleParticipacaoVendaRealizado = false;
            VisibleSaldoVendaAcumulado = true;
            VisibleSaldoContribuicaoAcumulado = true;
            VisibleSaldoEstoqueTotal = false;
            VisibleEstoqueDDV = false;
            VisibleSaldoTroca = false;
            VisibleRealizadoPerda = false;
            VisibleRealizadoQuebra = false;
            VisibleRealizadoConsumo = false;
            
            SetGroup = true;
            GroupedColumns = new[] { "NumeroLoja", "Data" };
            break;

          //COMPRADOR
          case "C":
            // Stock, exchange, loss, breakage and consumption columns follow the detail flag, and
            // rows are grouped by buyer.
            VisibleDDLMercadologico = false;
            VisibleNumeroLoja = false;
            VisibleDezena = false;
            VisibleData = false;
            VisibleMercadologico = true;
            VisibleParticipacaoVendaRealizado = false;
            VisibleComprador = false;
            VisibleSaldoEstoqueTotal = SelectedFilter.ExibirDetalhes;
            VisibleEstoqueDDV = SelectedFilter.ExibirDetalhes;
            VisibleSaldoTroca = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoPerda = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoQuebra = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoConsumo = SelectedFilter.ExibirDetalhes;
            
            FrozenNumeroLoja = false;
            FrozenData = false;
            FrozenMercadologico = false;
            
            SetGroup = true;
            GroupedColumns = new[] { "Comprador" };
            break;

          //DETALHAMENTO
          case "D":
            // Date column is shown and frozen, with no grouping.
            VisibleDDLMercadologico = false;
            VisibleNumeroLoja = false;
            VisibleDezena = false;
            VisibleData = true;
            VisibleMercadologico = false;
            VisibleComprador = false;
            VisibleParticipacaoVendaRealizado = SelectedFilter.ExibirDetalhes;
            VisibleSaldoEstoqueTotal = SelectedFilter.ExibirDetalhes;
            VisibleEstoqueDDV = SelectedFilter.ExibirDetalhes;
            VisibleSaldoTroca = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoPerda = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoQuebra = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoConsumo = SelectedFilter.ExibirDetalhes;
            
            FrozenNumeroLoja = false;
            FrozenData = true;
            FrozenMercadologico = false;

            SetGroup = false;
            GroupedColumns = new string[] {};
            break;

          //LOJA
          case "L":
            // Store number column is shown and frozen, with no grouping.
            VisibleDDLMercadologico = false;
            VisibleNumeroLoja = true;
            VisibleDezena = false;
            VisibleData = false;
            VisibleMercadologico = false;
            VisibleComprador = false;
            VisibleParticipacaoVendaRealizado = SelectedFilter.ExibirDetalhes;
            VisibleSaldoEstoqueTotal = SelectedFilter.ExibirDetalhes;
            VisibleEstoqueDDV = SelectedFilter.ExibirDetalhes;
            VisibleSaldoTroca = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoPerda = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoQuebra = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoConsumo = SelectedFilter.ExibirDetalhes;
            
            FrozenNumeroLoja = true;
            FrozenData = false;
            FrozenMercadologico = false;
            
            SetGroup = false;
            GroupedColumns = new string[] {};
            break;

          //MERCADOLOGICO
          case "M":
            // Segment column is shown and frozen, with no grouping.
            VisibleDDLMercadologico = false;
            VisibleNumeroLoja = false;
            VisibleDezena = false;
            VisibleData = false;
            VisibleMercadologico = true;
            VisibleComprador = false;
            VisibleParticipacaoVendaRealizado = SelectedFilter.ExibirDetalhes;
            VisibleSaldoEstoqueTotal = SelectedFilter.ExibirDetalhes;
            VisibleEstoqueDDV = SelectedFilter.ExibirDetalhes;
            VisibleSaldoTroca = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoPerda = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoQuebra = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoConsumo = SelectedFilter.ExibirDetalhes;

            FrozenNumeroLoja = false;
            FrozenData = false;
            FrozenMercadologico = true;
            
            SetGroup = false;
            GroupedColumns = new string[] {};
            break;
            
          //MERCADOLOGICO DIÁRIO
          case "S":
            // Grouped by store number; loss, breakage and consumption columns are hidden whatever
            // the detail flag says.
            VisibleDDLMercadologico = false;
            VisibleNumeroLoja = false;
            VisibleDezena = false;
            VisibleData = true;
            VisibleMercadologico = false;
            VisibleComprador = false;
            VisibleSaldoVendaAcumulado = true;
            VisibleSaldoContribuicaoAcumulado = true;
            VisibleParticipacaoVendaRealizado = SelectedFilter.ExibirDetalhes;
            VisibleSaldoEstoqueTotal = SelectedFilter.ExibirDetalhes;
            VisibleEstoqueDDV = SelectedFilter.ExibirDetalhes;
            VisibleSaldoTroca = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoPerda = false;
            VisibleRealizadoQuebra = false;
            VisibleRealizadoConsumo = false;
            
            FrozenNumeroLoja = false;
            FrozenData = false;
            FrozenMercadologico = false;
            
            SetGroup = true;
            GroupedColumns = new[] { "NumeroLoja" };
            break;
          
          //DETALHAMENTO MERCADOLOGICO
          case "Y":
            // Only type that shows the segment dropdown; the date column is frozen.
            VisibleDDLMercadologico = true;
            VisibleNumeroLoja = false;
            VisibleDezena = false;
            VisibleData = true;
            VisibleMercadologico = false;
            VisibleComprador = false;
            VisibleSaldoVendaAcumulado = true;
            VisibleSaldoContribuicaoAcumulado = true;
            VisibleParticipacaoVendaRealizado = SelectedFilter.ExibirDetalhes;
            VisibleSaldoEstoqueTotal = SelectedFilter.ExibirDetalhes;
            VisibleEstoqueDDV = SelectedFilter.ExibirDetalhes;
            VisibleSaldoTroca = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoPerda = false;
            VisibleRealizadoQuebra = false;
            VisibleRealizadoConsumo = false;

            FrozenNumeroLoja = false;
            FrozenData = true;
            FrozenMercadologico = false;
            
            SetGroup = false;
            GroupedColumns = new string[] {};
            break;

          //TOTAL MERCADOLOGICO
          case "Z":
            // Segment totals grouped by store number, with every detail column following the
            // detail flag.
            VisibleDDLMercadologico = false;
            VisibleNumeroLoja = false;
            VisibleDezena = false;
            VisibleData = false;
            VisibleMercadologico = true;
            VisibleComprador = false;
            VisibleSaldoVendaAcumulado = true;
            VisibleSaldoContribuicaoAcumulado = true;
            VisibleParticipacaoVendaRealizado = SelectedFilter.ExibirDetalhes;
            VisibleSaldoEstoqueTotal = SelectedFilter.ExibirDetalhes;
            VisibleEstoqueDDV = SelectedFilter.ExibirDetalhes;
            VisibleSaldoTroca = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoPerda = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoQuebra = SelectedFilter.ExibirDetalhes;
            VisibleRealizadoConsumo = SelectedFilter.ExibirDetalhes;
            
            FrozenNumeroLoja = false;
            FrozenData = false;
            FrozenMercadologico = false;
            
            SetGroup = true;
            GroupedColumns = new[] { "NumeroLoja" };
            break;
        }

        // These detail columns follow the detail flag for every type.
        VisibleOrcadoParticipacao = SelectedFilter.ExibirDetalhes;
        VisibleRealizadoParticipacao = SelectedFilter.ExibirDetalhes;
        VisiblePerformanceVendaLiquida = SelectedFilter.ExibirDetalhes;
        VisibleVendaComOferta = SelectedFilter.ExibirDetalhes;
        VisibleVendaSemOferta = SelectedFilter.ExibirDetalhes;
        VisibleQuantidadeCupom = SelectedFilter.ExibirDetalhes;
        VisibleTicketMedio = SelectedFilter.ExibirDetalhes;
        VisibleOrcadoMargemContribuicao = SelectedFilter.ExibirDetalhes;
        VisibleRealizadoMargemContribuicao = SelectedFilter.ExibirDetalhes;
        VisiblePerformanceValorContribuicao = SelectedFilter.ExibirDetalhes;
        VisibleRealizadoValorEntradaCompra = SelectedFilter.ExibirDetalhes;
        VisibleRealizadoValorSaidaCompra = SelectedFilter.ExibirDetalhes;

        // A multi-day range, or a single day that is the first of the month, hides the accumulated
        // sales and contribution columns even where a case above turned them on; for example, a
        // range from day 15 to day 15 takes the else branch, while day 1 to day 1 takes this one.
        if (filter.DataInicial != filter.DataFinal || (filter.DataInicial == filter.DataFinal && filter.DataInicial.Day == 1))
        {
          VisibleSaldoVendaAcumulado = false;
          VisibleSaldoContribuicaoAcumulado = false;
          
          // In this branch type "A" shows the accumulated purchase balance and all other types
          // show the daily one.
          VisibleSaldoCompraDia = SelectedFilter.Tipo != "A";
          VisibleSaldoCompraAcumulado = SelectedFilter.Tipo == "A";
        }
        else
        {
          VisibleSaldoVendaAcumulado = true;
          VisibleSaldoContribuicaoAcumulado = true;
          VisibleSaldoCompraDia = false;
          VisibleSaldoCompraAcumulado = true;
        }

        // The successful value is cast to a collection of output DTOs in both branches below.
        var getAll = await _monitoramentoComercialApiService.GetAsync(filter);
        if (getAll.IsSuccess)
        {
          if (filter.Tipo == "Y")
          {
            // The whole result is cached so that the dropdown can switch segments without another
            // API call.
            DataMercadologicoDia = ((ICollection<MonitoramentoComercialOutputDTO>)getAll.Value).ToList();
            // Distinct segment names feed the dropdown.
            DataMercadologico = DataMercadologicoDia.Select(x => x.Mercadologico).Distinct().ToList();
            if(!string.IsNullOrEmpty(SelectedMercadologico)) 
              Data = DataMercadologicoDia.Where(x => x.Mercadologico == SelectedMercadologico).ToList();

            // With no segment chosen yet, the first one is selected; on an empty result First
            // throws, and the outer catch reports it as a toast.
            if(string.IsNullOrEmpty(SelectedMercadologico)) 
              SelectedMercadologico = DataMercadologico.First();
          }
          else
          {
            Data = ((ICollection<MonitoramentoComercialOutputDTO>)getAll.Value).ToList();
          }
        }
        else
        {
          // Failed calls show a toast whose title and level come from the status code; the title
          // falls back to an empty string.
          _notificationAppService.ShowToast(getAll.StatusCode.CodeInTitle() ?? "", getAll.Message, getAll.StatusCode.CodeInToastLevel());
        }

        // Re-renders after the awaited call so that the new flags and data appear.
        StateHasChanged();
      }
      catch (Exception e)
      {
        // Any exception becomes an error toast with the message, the inner exception and the event
        // name.
        _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> Filtrar", EToastLevel.Error);
      }
    }

    /// <summary>
    /// Collects errors keyed by filter field and returns true only when none were found; any
    /// exception is reported as a toast and yields false.
    /// </summary>
    private bool ValidarCustom()
    {
      try
      {
        customValidation?.ClearErrors();
        var casoErros = new Dictionary<string, List<string>>();
        if (SelectedFilter.LojasId.Count == 0)
        {
          casoErros.Add("LojasId", new List<string> { "Selecione uma loja." });
        }
        // Only the month numbers of the two dates are compared.
        if (SelectedFilter.DataInicial.Month != SelectedFilter.DataFinal.Month)
        {
          casoErros.Add("DataInicial", new List<string> { "Período fora do mesmo mês." });
        }
        // Year 1 is the DateTime default, so this catches a date that was never set.
        if(SelectedFilter.DataInicial.Year == 1 || SelectedFilter.DataFinal.Year == 1)
        {
          casoErros.Add("DataFinal", new List<string> { "Período inválido." });
        }
        if (casoErros.Any())
        {
          customValidation?.DisplayErrors(casoErros);
        }
        else return true;
      }
      catch (Exception e)
      {
        _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Error);
      }

      return false;
    }

    /// <summary>
    /// Order: validate, hide the dialog, load the data, then save the filter. Filtrar catches its
    /// own exceptions, so the filter is saved even when loading fails.
    /// </summary>
    async Task BtFiltrarConfirmarClick()
    {
      try
      {
        if (ValidarCustom())
        {
          DgFiltrar.Ocultar();
          await Filtrar(SelectedFilter);
          await _js.SetInSessionStorage("filtroMonitoramentoComercial", JsonSerializer.Serialize(SelectedFilter));
        }
      }
      catch (Exception e)
      {
        _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtFiltrarConfirmarClick", EToastLevel.Error);
      }
    }

    void BtFiltrarCancelarClick()
    {
      // Hides the dialog without running a search.
      DgFiltrar.Ocultar();
    }
    
    void BtSincronizarClick()
    {
      // Uses the first day of the start month; for example, a start on day 17 becomes day 1 of
      // that month.
      DateTime dt = new DateTime(SelectedFilter.DataInicial.Year, SelectedFilter.DataInicial.Month, 1);
      // The two booleans are interpolated as "True" and "False" in the route.
      _navigation.NavigateTo($"/Monitoramento/Sincronizar/{dt:yyyy-MM-dd}/{true}/{false}");
    }

    /// <summary>
    /// Footer sums captured during Excel export, which the derived aggregate columns below read.
    /// </summary>
    private decimal orcadoVendaLiquida;
    private decimal orcadoValorContribuicao;
    private decimal realizadoVendaLiquida;
    private decimal realizadoValorContribuicao;
    private decimal quantidadeCupom;
    
    /// <summary>
    /// Called once per aggregate cell during export. Derived cells read whatever these fields hold
    /// when their column is visited, so they depend on the sum columns of the same row being
    /// handled first.
    /// </summary>
    private void ExcelAggregateTemplateInfoHandler(ExcelAggregateEventArgs args)
    {
      if (args.Column.Field.Equals("NumeroLoja"))
      {
        // Label columns get an empty footer cell.
        args.Cell.Value = string.Empty;
        return;
      }
      if (args.Column.Field.Equals("Data"))
      {
        args.Cell.Value = string.Empty;
        return;
      }
      if (args.Column.Field.Equals("Mercadologico"))
      {
        args.Cell.Value = string.Empty;
        return;
      }
      if (args.Column.Field.Equals("Comprador"))
      {
        args.Cell.Value = string.Empty;
        return;
      }
      if (args.Column.Field.Equals("OrcadoVendaLiquida"))
      {
        // Sum columns are only captured here; the handler returns without setting their cell
        // value.
        orcadoVendaLiquida = Convert.ToDecimal(args.Value);
        return;
      }
      if (args.Column.Field.Equals("OrcadoValorContribuicao"))
      {
        orcadoValorContribuicao = Convert.ToDecimal(args.Value);
        return;
      }
      if (args.Column.Field.Equals("RealizadoVendaLiquida"))
      {
        realizadoVendaLiquida = Convert.ToDecimal(args.Value);
        return;
      }
      if (args.Column.Field.Equals("RealizadoValorContribuicao"))
      {
        realizadoValorContribuicao = Convert.ToDecimal(args.Value);
        return;
      }
      if (args.Column.Field.Equals("QuantidadeCupom"))
      {
        quantidadeCupom = Convert.ToDecimal(args.Value);
        return;
      }
      if (args.Column.Field.Equals("TicketMedio"))
      {
	      // Types D, L and M use the grid's custom summary methods; the other types compute the
	      // value from the captured sums.
	      if(SelectedFilter.Tipo is "D" or "L" or "M")
	      {
		      args.Cell.Value = Grid_TicketMedioCustomSummary();
		      return;
		  }
		  // Ticket is sales divided by coupons, formatted as currency; for example, 1000 over 40
		  // coupons gives 25.00, and zero coupons gives "0.00".
		  args.Cell.Value = quantidadeCupom > 0 ? $"{Math.Round(realizadoVendaLiquida / quantidadeCupom, 2):c2}" : "0.00";
		  return;
      }
      if (args.Column.Field.Equals("OrcadoMargemContribuicao"))
      {
	      if(SelectedFilter.Tipo is "D" or "L" or "M")
	      {
		      args.Cell.Value = Grid_OrcadoMargemContribuicaoCustomSummary();
		      return;
	      }
	      // Margin is contribution over sales times 100; for example, 250 over 1000 gives
	      // "25.00%", and zero or negative sales gives "0.00%".
	      args.Cell.Value = orcadoVendaLiquida > 0 ? $"{Math.Round(orcadoValorContribuicao / orcadoVendaLiquida * 100, 2):n2}%" : "0.00%";
	      return;
      }
      if (args.Column.Field.Equals("RealizadoMargemContribuicao"))
      {
	      if(SelectedFilter.Tipo is "D" or "L" or "M")
	      {
		      args.Cell.Value = Grid_RealizadoMargemContribuicaoCustomSummary();
		      return;
	      }
	      args.Cell.Value = realizadoVendaLiquida > 0 ? $"{Math.Round(realizadoValorContribuicao / realizadoVendaLiquida * 100, 2):n2}%" : "0.00%";
	      return;
      }
      if (args.Column.Field.Equals("PerformanceValorContribuicao"))
      {
	      if(SelectedFilter.Tipo is "D" or "L" or "M")
	      {
		      args.Cell.Value = Grid_PerformanceValorContribuicaoCustomSummary();
		      return;
	      }
	      // Performance is the realized margin minus the budgeted margin in percentage points; for
	      // example, 27.50 minus 25.00 gives "2.50%".
	      var realizadoMargemContribuicao = realizadoVendaLiquida > 0 ? Math.Round(realizadoValorContribuicao / realizadoVendaLiquida * 100, 2) : 0;
	      var orcadoMargemContribuicao = orcadoVendaLiquida > 0 ? Math.Round(orcadoValorContribuicao / orcadoVendaLiquida * 100, 2) : 0;
	      args.Cell.Value = $"{realizadoMargemContribuicao - orcadoMargemContribuicao:n2}%";
	      return;
      }

      if (args.Column.Field.Equals("SaldoEstoqueTotal"))
      {
	      // Stock and exchange totals are exported only for types L, M, C and Z and are left blank
	      // for the others.
	      if(SelectedFilter.Tipo is "L" or "M" or "C" or "Z")
	      {
		      args.Cell.Value = args.Value;
		      return;
	      }
	      args.Cell.Value = string.Empty;
	      return;
      }
      if (args.Column.Field.Equals("SaldoTroca"))
      {
	      if(SelectedFilter.Tipo is "L" or "M" or "C" or "Z")
	      {
		      args.Cell.Value = args.Value;
		      return;
	      }
	      args.Cell.Value = string.Empty;
	      return;
      }
      
      // Any other column exports its aggregate value as is.
      args.Cell.Value = args.Value;
    }
    
    async Task BtExportarXlsClick()
    {
      // Exports only the current page, including template columns, to a file named with the start
      // date's two-digit month followed by its four-digit year.
      var excelExportProperties = new ExcelExportProperties
      {
        FileName = $"MonitoramentoComercial{SelectedFilter.DataInicial:MMyyyy}.xlsx",
        ExportType = ExportType.CurrentPage, IncludeTemplateColumn = true
      };
      await Grid.ExportToExcelAsync(excelExportProperties);
    }
}
