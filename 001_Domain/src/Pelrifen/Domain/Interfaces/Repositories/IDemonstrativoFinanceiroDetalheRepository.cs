/*
 * Declares insertion and lookups for DemonstrativoFinanceiroDetalhe rows, which link a
 * demonstrativoFinanceiroId to an entradaDadoId within an empresaId.
 */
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
        /// This method and the next map between the two ids in opposite directions, each returning
        /// a single int.
        /// </summary>
        Task<int> BuscarEntradaDadoIdPor(int empresaId, int demonstrativoFinanceiroId);
        Task<int> BuscarDemonstrativoIdPor(int empresaId, int entradaDadoId);
    }
}
