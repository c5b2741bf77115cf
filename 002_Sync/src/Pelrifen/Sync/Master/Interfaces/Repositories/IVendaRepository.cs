/*
 * Declares sales and cost queries that take either one id_loja or a lojasId list, with a single
 * day or a date range. Three BuscarPor overloads differ only in parameter types: one DateTime; an
 * int and a DateTime; or two DateTimes. Changing the argument shape therefore selects a different
 * query and return type. Most lojasId methods share optional filters mercadologico1 to
 * mercadologico5, defaulting to null, and nivel, defaulting to 0.
 */
using Pelrifen.Domain.Dtos.Analytics;
using System.Collections.ObjectModel;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;

namespace Pelrifen.Sync.Master.Interfaces.Repositories
{
    public interface IVendaRepository
    {
        Task<List<VendaOutputDTO>> BuscarPor(int id_loja, DateTime dia);

        Task<List<VendaValorSellOutDTO>> BuscarValorSellOutPor(int id_loja, DateTime dataInicial, DateTime dataFinal);

        /// <summary>
        /// This overload is chosen by the int nivel placed before the date, and it returns
        /// VendaCustoMercadologicoOutputDTO.
        /// </summary>
        Task<List<VendaCustoMercadologicoOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data);

        Task<List<DemonstrativoGerencialVendaCustoOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);

        Task<List<MonitoramentoOrcamentoAnaliseOutputDTO>> BuscarMonitoramentoOrcamentoAnalisePor(int id_loja, DateTime dataInicial, DateTime dataFinal);

        /// <summary>
        /// This query names its range dataMediaInicial and dataMediaFinal rather than dataInicial
        /// and dataFinal. It also filters by a mercadologicosId list and a nivel.
        /// </summary>
        Task<List<MonitoramentoOrcamentoVendaCustoMesOutputDTO>> BuscarMonitoramentoOrcamentoVendaCustoMesPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal);

        /// <summary>
        /// This overload takes a range; the one below takes a single dia. Both return
        /// MonitoramentoOrcamentoVendaCustoDiaOutputDTO lists.
        /// </summary>
        Task<List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO>> BuscarMonitoramentoOrcamentoVendaCustoDiaPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dataInicial, DateTime dataFinal);

        Task<List<MonitoramentoOrcamentoVendaCustoDiaOutputDTO>> BuscarMonitoramentoOrcamentoVendaCustoDiaPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dia);

        /// <summary>
        /// Adds a top parameter, defaulting to 0, on top of the shared mercadologico and nivel
        /// filters.
        /// </summary>
        Task<Collection<ListaProdutoDTO>> BuscarListaVendaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0);

        Task<Collection<ListaProdutoDTO>> BuscarListaContribuicaoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0);
         
        /// <summary>
        /// Returns a single VendaCustoDTO rather than a collection, unlike the
        /// BuscarVendaCustoGrupo methods that follow.
        /// </summary>
        Task<VendaCustoDTO> BuscarVendaCustoTotalPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<VendaCustoDTO>> BuscarVendaCustoGrupoLojaPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<VendaCustoDTO>> BuscarVendaCustoGrupoProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        /// <summary>
        /// Extends the shared filters with tipoExibicao, which defaults to 1.
        /// </summary>
        Task<Collection<VendaCustoDTO>> BuscarVendaCustoGrupoMercadologicoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int tipoExibicao = 1);

        /// <summary>
        /// This is the only VendaCusto query here that takes one lojaId and no mercadologico
        /// filters.
        /// </summary>
        Task<VendaCustoDTO> BuscarVendaCustoPor(int lojaId, DateTime dataInicial, DateTime dataFinal);

        Task<Collection<ProdutoEvolucaoPrecoDTO>> BuscarProdutoEvolucaoPrecoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);

        Task<Collection<VendaDevolucaoDTO>> BuscarVendaDevolucaoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
    }
}
