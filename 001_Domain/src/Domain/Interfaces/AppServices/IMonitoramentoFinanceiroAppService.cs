/*
 * Declares the asynchronous contract for MonitoramentoFinanceiro rows. IncluirAtualizar and
 * Atualizar both pair an orcamentoId with the entity list, Excluir works on a whole orcamento, and
 * reads are scoped by empresaId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IMonitoramentoFinanceiroAppService
{
    Task<bool> IncluirAtualizar(int orcamentoId, List<MonitoramentoFinanceiro> monitoramentosFinanceiros, UserAuthDTO userAuth);
    Task<bool> Atualizar(int orcamentoId, List<MonitoramentoFinanceiro> monitoramentosFinanceiros, UserAuthDTO userAuth);
    /// <summary>
    /// Editar is keyed by a list of loja ids rather than an orcamento, so one call can name several
    /// lojas.
    /// </summary>
    Task<bool> Editar(List<int> lojasId, List<MonitoramentoFinanceiroEditadoDTO> monitoramentoFinanceiroEditadoDto, UserAuthDTO userAuth);
    Task<bool> Excluir(int orcamentoId, UserAuthDTO userAuth);

    Task<ICollection<MonitoramentoFinanceiro>> BuscarPor(int empresaId, int orcamentoId);
    Task<ICollection<MonitoramentoFinanceiroOutputDTO>> BuscarPorFiltro(int empresaId, MonitoramentoFinanceiroFilter filter);
    Task<ICollection<MonitoramentoFinanceiroEditarDTO>> BuscarEditarPorDia(int empresaId, MonitoramentoFinanceiroEditarFilter filter);
}
