/*
 * Exposes three analytics queries, each awaiting ObterDataPublicoEmGrafana with its own fixed
 * endpoint on one shared host and returning the resulting AnalyticsDTO unchanged.
 */
using System;
using System.Threading.Tasks;
using Pelrifen.Domain.Dtos.Analytics;
using Sync.AppServices.Interfaces;

namespace Sync.AppServices.Services
{
    public partial class AnalyticsAppService : AppServiceBase, IAnalyticsAppService
    {
        public async Task<AnalyticsDTO> BuscarConexoesPorOperador()
        {
            // The address is hard-coded in each method, so moving the host means editing all three
            // calls.
            return await ObterDataPublicoEmGrafana("http://203.0.113.10:8081/grafana/buscarAuthApiDaAnatel");
        }

        public async Task<AnalyticsDTO> BuscarConexoesPorOLT()
        {
            return await ObterDataPublicoEmGrafana("http://203.0.113.10:8081/grafana/buscarAuthPorOLT");
        }

        public async Task<AnalyticsDTO> BuscarPassagensDoTesterPorBo()
        {
            return await ObterDataPublicoEmGrafana("http://203.0.113.10:8081/grafana/buscarPassagemTesterPorBO");
        }
    }
}
