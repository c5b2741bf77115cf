/*
 * Declares storage and reporting queries for MonitoramentoFinanceiro entities within an empresaId.
 * Entities are inserted and deleted in collections, altered singly, and replaced through two
 * Atualizar overloads. Entity lookups go by orcamentoId or by one or several stores over a day
 * range. The reporting methods group by store and day, day, week or dezena, and a bool toggles
 * details.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IMonitoramentoFinanceiroRepository
    {
        Task Incluir(ICollection<MonitoramentoFinanceiro> monitoramentosFinanceiros);
        Task Alterar(MonitoramentoFinanceiro monitoramentoFinanceiro);
        Task Excluir(ICollection<MonitoramentoFinanceiro> monitoramentosFinanceiros);
        /// <summary>
        /// orcamentoId is nullable here, so an update can target a store and period with no
        /// orcamentoId.
        /// </summary>
        Task Atualizar(int empresaId, int lojaId, int? orcamentoId, DateTime periodo, List<MonitoramentoFinanceiro> monitoramentosFinanceiros);
        /// <summary>
        /// Takes both a single lojaId and a list of store ids along with the edited DTOs.
        /// </summary>
        Task Atualizar(int empresaId, int lojaId, List<int> lojasId, List<MonitoramentoFinanceiroEditadoDTO> monitoramentoFinanceiroEditadoDto);

        Task<bool> Existe(int empresaId, int orcamentoId);
        Task<bool> Existe(int empresaId, int lojaId, DateTime dia);

        Task<ICollection<MonitoramentoFinanceiro>> BuscarPor(int empresaId, int orcamentoId);
        Task<ICollection<MonitoramentoFinanceiro>> BuscarPor(int empresaId, int lojaId, DateTime diaInicial, DateTime diaFinal);
        /// <summary>
        /// Same range query as the overload above, over several stores.
        /// </summary>
        Task<ICollection<MonitoramentoFinanceiro>> BuscarPor(int empresaId, List<int> lojasid, DateTime diaInicial, DateTime diaFinal);

        /// <summary>
        /// This method and the three that follow share one parameter list, where exibirDetalhes
        /// toggles details; only the grouping implied by each name differs.
        /// </summary>
        Task<ICollection<MonitoramentoFinanceiroOutputDTO>> BuscarPorLojaDia(int empresaId, List<int> lojasId, bool exibirDetalhes, DateTime diaInicial, DateTime diaFinal);
        Task<ICollection<MonitoramentoFinanceiroOutputDTO>> BuscarPorDia(int empresaId, List<int> lojasId, bool exibirDetalhes, DateTime diaInicial, DateTime diaFinal);
        Task<ICollection<MonitoramentoFinanceiroOutputDTO>> BuscarPorSemana(int empresaId, List<int> lojasId, bool exibirDetalhes, DateTime diaInicial, DateTime diaFinal);
        Task<ICollection<MonitoramentoFinanceiroOutputDTO>> BuscarPorDezena(int empresaId, List<int> lojasId, bool exibirDetalhes, DateTime diaInicial, DateTime diaFinal);
        /// <summary>
        /// Returns MonitoramentoFinanceiroEditarDTO items per day, the editable view, without the
        /// exibirDetalhes flag.
        /// </summary>
        Task<ICollection<MonitoramentoFinanceiroEditarDTO>> BuscarEditarPorDia(int empresaId, List<int> lojasId, DateTime diaInicial, DateTime diaFinal);
    }
}
