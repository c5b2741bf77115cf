/*
 * Declares insertion and lookups for DemonstrativoGerencialDetalhe rows, which link a
 * demonstrativoGerencialId to an entradaDadoId within an empresaId, matching the financial detail
 * contract method for method.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDemonstrativoGerencialDetalheRepository
    {
        Task Incluir(DemonstrativoGerencialDetalhe demonstrativoGerencialItem);
        Task Incluir(ICollection<DemonstrativoGerencialDetalhe> demonstrativoGerencialItens);

        Task<ICollection<DemonstrativoGerencialDetalhe>> BuscarPor(int empresaId, int demonstrativoGerencialId);
        Task<ICollection<DemonstrativoGerencialDetalhe>> BuscarIdsVinculosPor(int empresaId, int entradaDadoId);
        /// <summary>
        /// Resolves the entradaDadoId from a statement id, and the next method resolves the
        /// reverse.
        /// </summary>
        Task<int> BuscarEntradaDadoIdPor(int empresaId, int demonstrativoGerencialId);
        Task<int> BuscarDemonstrativoIdPor(int empresaId, int entradaDadoId);
    }
}
