/*
 * Declares OrcamentoItem writes, singly or in bulk, plus an existence check and a DTO read per
 * orcamento.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IOrcamentoItemRepository : IRepositoryBase<OrcamentoItem>
    {
        Task Incluir(OrcamentoItem orcamentoItem);
        Task Incluir(ICollection<OrcamentoItem> orcamentoItens);
        Task Alterar(OrcamentoItem orcamentoItem);
        /// <summary>
        /// This update takes no item id, only empresaId, orcamentoId and one metaVenda value.
        /// </summary>
        Task Atualizar(int empresaId, int orcamentoId, decimal metaVenda);
        Task<bool> Existe(int empresaId, int orcamentoId);
        Task<ICollection<OrcamentoItemOutputDTO>> BuscarPor (int empresaId, int orcamentoId);
    }
}
