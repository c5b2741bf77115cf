/*
 * Declares queries that return lists of DTOs, mostly over one store and a date range; all but the
 * last are asynchronous.
 */
using Sync.Master.DTOs;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IReceberVerbaRepository
    {
        Task<List<DemonstrativoGerencialRecebimentoVerbaOutputDTO>> BuscarGerencialPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// As in the sibling receivable interfaces, tipoData is passed as a string.
        /// </summary>
        Task<List<DemonstrativoFinanceiroRecebimentoVerbaOutputDTO>> BuscarFinanceiroPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal);
        Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// Takes a list of store ids instead of one, and its ReceberVerbaFornecedorDTO rows are the
        /// same type GetListAnalytics returns.
        /// </summary>
        Task<List<ReceberVerbaFornecedorDTO>> BuscarVerbaRecebidaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal);

        /// <summary>
        /// Supplier rebates of AnalyticsAppService.GetReports.
        /// </summary>
        List<ReceberVerbaFornecedorDTO> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
    }
}
