/*
 * Persistence contract for budget items with single and batch insert, a change, and per-budget
 * queries returning output DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IOrcamentoItemRepository : IRepositoryBase<OrcamentoItem>
{
    Task Incluir(OrcamentoItem orcamentoItem);
    Task Incluir(ICollection<OrcamentoItem> orcamentoItens);
    Task Alterar(OrcamentoItem orcamentoItem);
    /// <summary>
    /// Takes one sales target for a whole budget and no item id, so the update is scoped by budget
    /// rather than by item.
    /// </summary>
    Task Atualizar(int empresaId, int orcamentoId, decimal metaVenda);
    Task<bool> Existe(int empresaId, int orcamentoId);
    Task<ICollection<OrcamentoItemOutputDTO>> BuscarPor(int empresaId, int orcamentoId);
}
