/*
 * Asynchronous contract for MonitoramentoFinanceiro entities: Incluir and Excluir take
 * collections, Alterar takes a single entity, and two Atualizar overloads apply bulk changes.
 * Reads return entities by orcamentoId or by day range, or output DTOs from BuscarPorLojaDia,
 * BuscarPorDia, BuscarPorSemana and BuscarPorDezena, which share one parameter list.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IMonitoramentoFinanceiroRepository
    {
        Task Incluir(ICollection<MonitoramentoFinanceiro> monitoramentosFinanceiros);
        Task Alterar(MonitoramentoFinanceiro monitoramentoFinanceiro);
        Task Excluir(ICollection<MonitoramentoFinanceiro> monitoramentosFinanceiros);
        /// <summary>
        /// Takes a nullable orcamentoId, one lojaId and a periodo together with a List of entities.
        /// </summary>
        Task Atualizar(int empresaId, int lojaId, int? orcamentoId, DateTime periodo, List<MonitoramentoFinanceiro> monitoramentosFinanceiros);
        /// <summary>
        /// Takes both a lojaId and a lojasId list, plus MonitoramentoFinanceiroEditadoDTO items.
        /// BuscarEditarPorDia returns MonitoramentoFinanceiroEditarDTO, a different declared type.
        /// </summary>
        Task Atualizar(int empresaId, int lojaId, List<int> lojasId, List<MonitoramentoFinanceiroEditadoDTO> monitoramentoFinanceiroEditadoDto);
        Task<bool> Existe(int empresaId, int orcamentoId);
        /// <summary>
        /// One Existe overload checks by orcamentoId, the other by lojaId and a single dia.
        /// </summary>
        Task<bool> Existe(int empresaId, int lojaId, DateTime dia);
        Task<ICollection<MonitoramentoFinanceiro>> BuscarPor(int empresaId, int orcamentoId);
        Task<ICollection<MonitoramentoFinanceiro>> BuscarPor(int empresaId, int lojaId, DateTime diaInicial, DateTime diaFinal);
        /// <summary>
        /// The overload above takes one lojaId and this one a lojasid list, and both take the
        /// diaInicial to diaFinal range.
        /// </summary>
        Task<ICollection<MonitoramentoFinanceiro>> BuscarPor(int empresaId, List<int> lojasid, DateTime diaInicial, DateTime diaFinal);
        /// <summary>
        /// These four methods have identical parameter lists and differ only by name, so the method
        /// name alone selects the query. Each takes the exibirDetalhes flag.
        /// </summary>
        Task<ICollection<MonitoramentoFinanceiroOutputDTO>> BuscarPorLojaDia(int empresaId, List<int> lojasId, bool exibirDetalhes, DateTime diaInicial, DateTime diaFinal);
        Task<ICollection<MonitoramentoFinanceiroOutputDTO>> BuscarPorDia(int empresaId, List<int> lojasId, bool exibirDetalhes, DateTime diaInicial, DateTime diaFinal);
        Task<ICollection<MonitoramentoFinanceiroOutputDTO>> BuscarPorSemana(int empresaId, List<int> lojasId, bool exibirDetalhes, DateTime diaInicial, DateTime diaFinal);
        Task<ICollection<MonitoramentoFinanceiroOutputDTO>> BuscarPorDezena(int empresaId, List<int> lojasId, bool exibirDetalhes, DateTime diaInicial, DateTime diaFinal);
        /// <summary>
        /// Returns MonitoramentoFinanceiroEditarDTO items for a lojasId list and day range, without
        /// an exibirDetalhes flag.
        /// </summary>
        Task<ICollection<MonitoramentoFinanceiroEditarDTO>> BuscarEditarPorDia(int empresaId, List<int> lojasId, DateTime diaInicial, DateTime diaFinal);
    }
}
