/*
 * Implements the relay as plain multicast events. Each request method raises its Action event and
 * each On method raises its Return event, passing the argument on unchanged. Each raise uses ?.,
 * so a call with no subscriber does nothing. Handlers run synchronously on the caller's thread in
 * subscription order, and an exception from one stops the rest and surfaces at the caller. Because
 * the class is registered as a singleton, all subscribers share its events, and a handler stays
 * referenced until it is removed with -=.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Pelrifen.UI.Web.AppServices.Interfaces;
using System.Collections.ObjectModel;

namespace Pelrifen.UI.Web.AppServices.Services;

public class HubClientAppService : IHubClientAppService
{
    #region Actions

    /// <summary>
    /// The default! initializers only silence nullable warnings: the events are still null until
    /// something subscribes, which is why every raise uses ?.
    /// </summary>
    public event Action ActionConnectedUsers = default!;
    public event Action ActionTerminalRestartParameters = default!;
    public event Action<int> ActionGetLojas = default!;
    public event Action ActionMercadologicoSincronizar = default!;
    public event Action ActionTipoEntradaSaidaSincronizar = default!;
    public event Action<ParametroHubFilter> ActionOrcamentoPreCalculo = default!;
    public event Action<ParametroHubFilter> ActionOrcamentoCalcular = default!;
    public event Action<ParametroHubFilter> ActionOrcamentoExportar = default!;
    public event Action<ParametroHubFilter> ActionEntradaDadoImportar = default!;
    public event Action<ParametroHubFilter> ActionLimiteCompraExportar = default!;
    public event Action<ParametroHubFilter> ActionMonitoramentoSincronizar = default!;
    public event Action<ParametroHubFilter> ActionGetPdvHoje = default!;
    public event Action<AnalyticsHubFilter> ActionAnalitycsHub = default!;

    #endregion

    #region Returns

    public event Action<HubProgressDTO> ReturnProgress = default!;
    public event Action<ObservableCollection<string>> ReturnConnectedUsers = default!;
    public event Action<ObservableCollection<Empresa>> ReturnLojas = default!;
    public event Action<OrcamentoPreCalculoDTO> ReturnOrcamentoPreCalculo = default!;
    public event Action<ObservableCollection<VendaPdvLojaDTO>> ReturnPdvHojeLoja = default!;
    public event Action<ObservableCollection<VendaPdvMercadologicoDTO>> ReturnPdvHojeMercadologico = default!;
    public event Action<ObservableCollection<VendaPdvFinalizadoraDTO>> ReturnPdvHojeFinalizadora = default!;
    public event Action<AnalyticsDTO> ReturnAnalitycsHub = default!;
    /// <summary>
    /// These two are request events, raised by GetLogTransacao and GetConsistenciaPdv, even though
    /// they sit among the result events.
    /// </summary>
    public event Action<ParametroHubFilter> ActionGetLogTransacao = default!;
    public event Action<ParametroHubFilter> ActionGetConsistenciaPdv = default!;
    /// <summary>
    /// These three result events, and OnMercadologico, OnTipoEntrada and OnTipoSaida that raise
    /// them, are not declared on IHubClientAppService, so only code holding the concrete type can
    /// reach them.
    /// </summary>
    public event Action<ObservableCollection<Mercadologico>> ReturnMercadologico = default!;
    public event Action<ObservableCollection<TipoEntrada>> ReturnTipoEntrada = default!;
    public event Action<ObservableCollection<TipoSaida>> ReturnTipoSaida = default!;
    public event Action<ObservableCollection<LogTransacaoDTO>> ReturnLogTransacao = default!;
    public event Action<ObservableCollection<ConsistenciaPdvDTO>> ReturnConsistenciaPdv = default!;

    #endregion

    #region Methods

    #region Actions

    public void GetConnectedUsers()
    {
        // Action handlers cannot be awaited, so when this returns every subscriber has been
        // called, but async work they started may still be running.
        ActionConnectedUsers?.Invoke();
    }

    public void TerminalRestartParameters()
    {
        ActionTerminalRestartParameters?.Invoke();
    }

    public void GetLojas(int empresaId)
    {
        // The id is passed through as is, and no value, including zero or a negative, is checked
        // here.
        ActionGetLojas?.Invoke(empresaId);
    }

    public void MercadologicoSincronizar()
    {
        ActionMercadologicoSincronizar?.Invoke();
    }

    public void TipoEntradaSaidaSincronizar()
    {
        ActionTipoEntradaSaidaSincronizar?.Invoke();
    }

    public void OrcamentoPreCalculo(ParametroHubFilter parametroHubFilter)
    {
        ActionOrcamentoPreCalculo?.Invoke(parametroHubFilter);
    }

    public void OrcamentoCalcular(ParametroHubFilter parametroHubFilter)
    {
        ActionOrcamentoCalcular?.Invoke(parametroHubFilter);
    }

    public void OrcamentoExportar(ParametroHubFilter parametroHubFilter)
    {
        ActionOrcamentoExportar?.Invoke(parametroHubFilter);
    }

    public void EntradaDadoImportar(ParametroHubFilter parametroHubFilter)
    {
        ActionEntradaDadoImportar?.Invoke(parametroHubFilter);
    }

    public void MonitoramentoSincronizar(ParametroHubFilter parametroHubFilter)
    {
        ActionMonitoramentoSincronizar?.Invoke(parametroHubFilter);
    }

    public void LimiteCompraExportar(ParametroHubFilter parametroHubFilter)
    {
        ActionLimiteCompraExportar?.Invoke(parametroHubFilter);
    }

    public void GetPdvHoje(ParametroHubFilter parametroHubFilter)
    {
        ActionGetPdvHoje?.Invoke(parametroHubFilter);
    }

    public void GetAnalitycsHub(AnalyticsHubFilter analitycsHubFilter)
    {
        ActionAnalitycsHub?.Invoke(analitycsHubFilter);
    }

    public void GetLogTransacao(ParametroHubFilter parametroHubFilter)
    {
        ActionGetLogTransacao?.Invoke(parametroHubFilter);
    }

    public void GetConsistenciaPdv(ParametroHubFilter parametroHubFilter)
    {
        ActionGetConsistenciaPdv?.Invoke(parametroHubFilter);
    }

    #endregion

    #region Returns

    /// <summary>
    /// A result raised before anything subscribes is dropped, because nothing stores it for a later
    /// subscriber.
    /// </summary>
    public void OnConnectedUsers(ObservableCollection<string> connectedUsers)
    {
        // Every subscriber receives the same collection instance, so changes one subscriber makes
        // to it are visible to those called after it.
        ReturnConnectedUsers?.Invoke(connectedUsers);
    }

    public void OnLojas(ObservableCollection<Empresa> empresas)
    {
        ReturnLojas?.Invoke(empresas);
    }

    public void OnProgress(HubProgressDTO hubProgressDto)
    {
        // No request identity travels with the progress DTO, so a listener cannot learn from this
        // call which request it belongs to.
        ReturnProgress?.Invoke(hubProgressDto);
    }

    public void OnOrcamentoPreCalculo(OrcamentoPreCalculoDTO orcamentoPreCalculoDto)
    {
        ReturnOrcamentoPreCalculo?.Invoke(orcamentoPreCalculoDto);
    }

    public void OnPdvHojeLoja(ObservableCollection<VendaPdvLojaDTO> vendaPdvLojaDto)
    {
        ReturnPdvHojeLoja?.Invoke(vendaPdvLojaDto);
    }

    public void OnPdvHojeMercadologico(ObservableCollection<VendaPdvMercadologicoDTO> vendaPdvMercadologicoDto)
    {
        ReturnPdvHojeMercadologico?.Invoke(vendaPdvMercadologicoDto);
    }

    public void OnPdvHojeFinalizadora(ObservableCollection<VendaPdvFinalizadoraDTO> vendaPdvFinalizadoraDto)
    {
        ReturnPdvHojeFinalizadora?.Invoke(vendaPdvFinalizadoraDto);
    }

    public void OnAnalitycsHub(AnalyticsDTO analitycsDto)
    {
        ReturnAnalitycsHub?.Invoke(analitycsDto);
    }

    public void OnMercadologico(ObservableCollection<Mercadologico> mercadologico)
    {
        ReturnMercadologico?.Invoke(mercadologico);
    }

    public void OnTipoEntrada(ObservableCollection<TipoEntrada> tipoEntrada)
    {
        ReturnTipoEntrada?.Invoke(tipoEntrada);
    }

    public void OnTipoSaida(ObservableCollection<TipoSaida> tipoSaida)
    {
        ReturnTipoSaida?.Invoke(tipoSaida);
    }

    public void OnLogTransacao(ObservableCollection<LogTransacaoDTO> logTransacaoDto)
    {
        ReturnLogTransacao?.Invoke(logTransacaoDto);
    }

    public void OnConsistenciaPdv(ObservableCollection<ConsistenciaPdvDTO> consistenciaPdvDto)
    {
        ReturnConsistenciaPdv?.Invoke(consistenciaPdvDto);
    }

    #endregion

    #endregion
}
