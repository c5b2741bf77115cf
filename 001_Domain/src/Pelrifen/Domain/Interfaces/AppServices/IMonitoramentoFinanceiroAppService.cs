/*
 * Declares the asynchronous contract for MonitoramentoFinanceiro records. Writes take a
 * UserAuthDTO and return a Task<bool>, and reads are scoped by empresaId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IMonitoramentoFinanceiroAppService
    {
        Task<bool> IncluirAtualizar(int orcamentoId, List<MonitoramentoFinanceiro> monitoramentosFinanceiros, UserAuthDTO userAuth);
        Task<bool> Atualizar(int orcamentoId, List<MonitoramentoFinanceiro> monitoramentosFinanceiros, UserAuthDTO userAuth);
        /// <summary>
        /// The only write scoped by a list of lojasId instead of an orcamentoId. Its
        /// MonitoramentoFinanceiroEditadoDTO payload differs from the
        /// MonitoramentoFinanceiroEditarDTO that BuscarEditarPorDia returns.
        /// </summary>
        Task<bool> Editar(List<int> lojasId, List<MonitoramentoFinanceiroEditadoDTO> monitoramentoFinanceiroEditadoDto, UserAuthDTO userAuth);
        Task<bool> Excluir(int orcamentoId, UserAuthDTO userAuth);
        Task<ICollection<MonitoramentoFinanceiro>> BuscarPor(int empresaId, int orcamentoId);
        Task<ICollection<MonitoramentoFinanceiroOutputDTO>> BuscarPorFiltro(int empresaId, MonitoramentoFinanceiroFilter filter);
        Task<ICollection<MonitoramentoFinanceiroEditarDTO>> BuscarEditarPorDia(int empresaId, MonitoramentoFinanceiroEditarFilter filter);
    }
}
