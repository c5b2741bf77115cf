/*
 * Declares the state of a Blazor component: five dependencies supplied by the framework's service
 * container, two counters held as text, one object or list for each metric panel, a list of store
 * records and a filter. Every value starts non-null: counters at "0", objects as new instances and
 * lists empty.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Inputs;

namespace Pelrifen.UI.Web.Pages.Controladoria.Metrica
{
    public partial class Index : ComponentBase
    {
        /// <summary>
        /// Blazor fills [Inject] properties after the component is constructed and before lifecycle
        /// methods such as OnInitialized run, so they are still null inside a constructor; private
        /// setters do not stop the injection.
        /// </summary>
        [Inject]
        private IMetricaApiService _metricaApiService { get; set; }

        [Inject]
        private IMonitoramentoComercialApiService _monitoramentoComercialApiService { get; set; }

        [Inject]
        private NotificationAppService _notificationAppService { get; set; }

        [Inject]
        private NavigationManager _navigation { get; set; }

        [Inject]
        private IJSRuntime _js { get; set; }

        /// <summary>
        /// Both counts are strings that start at "0", so a display bound to them shows zero before
        /// any other value is assigned.
        /// </summary>
        private string AnaliseDadoQuantidade { get; set; } = "0";
        private string QualidadeDadoQuantidade { get; set; } = "0";

        /// <summary>
        /// Each panel object starts as an empty instance rather than null, so markup reading its
        /// members does not throw before real data is assigned.
        /// </summary>
        private MetricaPainelVendaDTO MetricaPainelVendaDto { get; set; } = new();
        private MetricaPainelContribuicaoDTO MetricaPainelContribuicaoDto { get; set; } = new();
        private MetricaPainelCompraDTO MetricaPainelCompraDto { get; set; } = new();
        private MetricaPainelDespesaDTO MetricaPainelDespesaDto { get; set; } = new();
        private MetricaPainelEstoqueDTO MetricaPainelEstoqueDto { get; set; } = new();
        private MetricaPainelVendaVsCompraResumoDTO MetricaPainelVendaVsCompraResumoDto { get; set; } = new();
        private MetricaPainelRecebimentoVsPagamentoResumoDTO MetricaPainelRecebimentoVsPagamentoResumoDto { get; set; } = new();
        private MetricaPainelResultadoDTO MetricaPainelResultadoDto { get; set; } = new();
        /// <summary>
        /// The empty collection expressions give lists with no items, so a loop over them renders
        /// nothing instead of hitting a null reference.
        /// </summary>
        private List<MetricaPainelParticipacaoOfertaDTO> MetricaPainelParticipacaoOfertaDto { get; set; } = [];
        private List<MetricaPainelParticipacaoRecebiveisDTO> MetricaPainelParticipacaoRecebiveisDto { get; set; } = [];
        private List<MetricaPainelPrazoMedioPagamentoRecebimentoDTO> MetricaPainelPrazoMedioPagamentoRecebimentoDto { get; set; } = [];
        private List<MetricaPainelMercadologicoDTO> MetricaPainelMercadologicoDto { get; set; } = [];
        private List<MetricaPainelVendaVsCompraDTO> MetricaPainelVendaVsCompraDto { get; set; } = [];
        private List<MetricaPainelRecebimentoVsPagamentoDTO> MetricaPainelRecebimentoVsPagamentoDto { get; set; } = [];
        private List<MetricaQualidadeDadoDTO> MetricaQualidadeDadoDto { get; set; } = [];
        private List<MetricaAnaliseDadoDTO> MetricaAnaliseDadoDto { get; set; } = [];
        private List<EmpresaLojaOutputDTO> DataLoja { get; set; } = [];

        /// <summary>
        /// A plain field rather than a property, built with default values so a filter object
        /// exists from the first render.
        /// </summary>
        private MetricaFilter SelectedFilter = new MetricaFilter();
    }
}
