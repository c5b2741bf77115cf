/*
 * Defines an in-process event relay. Each request method raises a matching Action event carrying
 * its argument, and each On method raises a matching Return event carrying a result. One party
 * subscribes to the Action events and does the work, then hands results to the On methods. Other
 * parties call the request methods and subscribe to the Return events. The two halves are
 * independent, so nothing ties a given result to the request that caused it.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using System.Collections.ObjectModel;

namespace Pelrifen.UI.Web.AppServices.Interfaces;

public interface IHubClientAppService
{
    #region Actions

    /// <summary>
    /// Request events: whoever subscribes performs the work, using the argument passed to the
    /// matching request method.
    /// </summary>
    event Action ActionConnectedUsers;
    event Action ActionTerminalRestartParameters;
    event Action<int> ActionGetLojas;
    event Action<ParametroHubFilter> ActionGetLogTransacao;
    event Action<ParametroHubFilter> ActionGetConsistenciaPdv;
    event Action ActionMercadologicoSincronizar;
    event Action ActionTipoEntradaSaidaSincronizar;
    event Action<ParametroHubFilter> ActionOrcamentoPreCalculo;
    event Action<ParametroHubFilter> ActionOrcamentoCalcular;
    event Action<ParametroHubFilter> ActionOrcamentoExportar;
    event Action<ParametroHubFilter> ActionMonitoramentoSincronizar;
    event Action<ParametroHubFilter> ActionLimiteCompraExportar;
    event Action<ParametroHubFilter> ActionEntradaDadoImportar;
    event Action<ParametroHubFilter> ActionGetPdvHoje;
    event Action<AnalyticsHubFilter> ActionAnalitycsHub;

    #endregion

    #region Returns

    event Action<ObservableCollection<string>> ReturnConnectedUsers;
    /// <summary>
    /// Has no paired request event, and OnProgress raises it on its own.
    /// </summary>
    event Action<HubProgressDTO> ReturnProgress;
    event Action<ObservableCollection<Empresa>> ReturnLojas;
    event Action<ObservableCollection<LogTransacaoDTO>> ReturnLogTransacao;
    event Action<ObservableCollection<ConsistenciaPdvDTO>> ReturnConsistenciaPdv;
    /// <summary>
    /// Carries a single DTO rather than a collection, unlike most other results.
    /// </summary>
    event Action<OrcamentoPreCalculoDTO> ReturnOrcamentoPreCalculo;
    /// <summary>
    /// GetPdvHoje has one request event but three result events, one for each DTO kind below.
    /// </summary>
    event Action<ObservableCollection<VendaPdvLojaDTO>> ReturnPdvHojeLoja;
    event Action<ObservableCollection<VendaPdvMercadologicoDTO>> ReturnPdvHojeMercadologico;
    event Action<ObservableCollection<VendaPdvFinalizadoraDTO>> ReturnPdvHojeFinalizadora;
    event Action<AnalyticsDTO> ReturnAnalitycsHub;

    #endregion

    #region Methods

    #region Actions

    /// <summary>
    /// Request methods return nothing, so any result arrives only through a Return event, and
    /// callers must subscribe before they call.
    /// </summary>
    void GetConnectedUsers();
    void TerminalRestartParameters();
    void GetLojas(int empresaId);
    void GetLogTransacao(ParametroHubFilter parametroHubFilter);
    void GetConsistenciaPdv(ParametroHubFilter parametroHubFilter);
    void MercadologicoSincronizar();
    void TipoEntradaSaidaSincronizar();
    void OrcamentoPreCalculo(ParametroHubFilter parametroHubFilter);
    void OrcamentoCalcular(ParametroHubFilter parametroHubFilter);
    void OrcamentoExportar(ParametroHubFilter parametroHubFilter);
    void MonitoramentoSincronizar(ParametroHubFilter parametroHubFilter);
    void LimiteCompraExportar(ParametroHubFilter parametroHubFilter);
    void EntradaDadoImportar(ParametroHubFilter parametroHubFilter);
    void GetPdvHoje(ParametroHubFilter parametroHubFilter);
    void GetAnalitycsHub(AnalyticsHubFilter analitycsHubFilter);

    #endregion

    #region Returns

    /// <summary>
    /// OrcamentoCalcular, OrcamentoExportar, MonitoramentoSincronizar, LimiteCompraExportar,
    /// EntradaDadoImportar and the two Sincronizar requests have no result method of their own in
    /// this interface.
    /// </summary>
    void OnConnectedUsers(ObservableCollection<string> connectedUsers);
    void OnProgress(HubProgressDTO hubProgressDto);
    void OnLojas(ObservableCollection<Empresa> empresas);
    void OnLogTransacao(ObservableCollection<LogTransacaoDTO> logTransacaoDto);
    void OnConsistenciaPdv(ObservableCollection<ConsistenciaPdvDTO> consistenciaPdvDto);
    void OnOrcamentoPreCalculo(OrcamentoPreCalculoDTO orcamentoPreCalculoDto);
    void OnPdvHojeLoja(ObservableCollection<VendaPdvLojaDTO> vendaPdvLojaDto);
    void OnPdvHojeMercadologico(ObservableCollection<VendaPdvMercadologicoDTO> vendaPdvMercadologicoDto);
    void OnPdvHojeFinalizadora(ObservableCollection<VendaPdvFinalizadoraDTO> vendaPdvFinalizadoraDto);
    void OnAnalitycsHub(AnalyticsDTO analitycsDto);

    #endregion

    #endregion
}
