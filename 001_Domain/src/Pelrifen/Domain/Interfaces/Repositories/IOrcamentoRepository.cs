/*
 * Persistence contract for budgets keyed by company and id, or by company, store and period. It
 * offers id generation per company, insert, change, delete, status and sync-date updates, and
 * period queries returning entities or output DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IOrcamentoRepository : IRepositoryBase<Orcamento>
{
    Task<int> GerarId(int empresaId);
    Task Incluir(Orcamento orcamento);
    Task Alterar(Orcamento orcamento);
    Task Excluir(Orcamento orcamento);
    /// <summary>
    /// The two Atualizar overloads differ only in the type of the third argument, so a DateTime
    /// selects the sync-date update and a string selects the status one.
    /// </summary>
    Task Atualizar(int empresaId, int id, DateTime dataSync);
    Task Atualizar(int empresaId, int id, string status);
    Task<bool> Existe(int empresaId, int lojaId, DateTime periodo);
    /// <summary>
    /// Both single lookups return null when nothing matches.
    /// </summary>
    Task<Orcamento?> BuscarPor(int empresaId, int id);
    Task<Orcamento?> BuscarPor(int empresaId, int lojaId, DateTime periodo);
    Task<ICollection<Orcamento>> BuscarPor(int empresaId, DateTime periodo);
    /// <summary>
    /// Filtered by a list of ints named usuarioEmpresas rather than store ids.
    /// </summary>
    Task<ICollection<OrcamentoOutputDTO>> BuscarCalculadosPor(int empresaId, List<int> usuarioEmpresas, DateTime periodo);
    Task<ICollection<OrcamentoOutputDTO>> BuscarPor(int empresaId, List<int> lojaIds, string status, DateTime periodoInicial, DateTime periodoFinal);
}
