/*
 * Asynchronous contract for DemonstrativoFinanceiroDetalhe entities, which Incluir accepts singly
 * or as a collection. Reads go by empresaId plus either demonstrativoFinanceiroId or
 * entradaDadoId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDemonstrativoFinanceiroDetalheRepository
    {
        Task Incluir(DemonstrativoFinanceiroDetalhe demonstrativoFinanceiroItem);
        Task Incluir(ICollection<DemonstrativoFinanceiroDetalhe> demonstrativoFinanceiroItens);
        Task<ICollection<DemonstrativoFinanceiroDetalhe>> BuscarPor(int empresaId, int demonstrativoFinanceiroId);
        Task<ICollection<DemonstrativoFinanceiroDetalhe>> BuscarIdsVinculosPor(int empresaId, int entradaDadoId);
        /// <summary>
        /// BuscarEntradaDadoIdPor and BuscarDemonstrativoIdPor map between the two ids in opposite
        /// directions, and each returns a single int within one empresaId.
        /// </summary>
        Task<int> BuscarEntradaDadoIdPor(int empresaId, int demonstrativoFinanceiroId);
        Task<int> BuscarDemonstrativoIdPor(int empresaId, int entradaDadoId);
    }
}
