/*
 * Same member shapes as IDemonstrativoFinanceiroDetalheRepository, for
 * DemonstrativoGerencialDetalhe entities looked up by empresaId with either
 * demonstrativoGerencialId or entradaDadoId.
 */
using Pelrifen.Domain.Dtos;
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
        /// BuscarEntradaDadoIdPor and BuscarDemonstrativoIdPor look up one int from the other, in
        /// opposite directions, within one empresaId.
        /// </summary>
        Task<int> BuscarEntradaDadoIdPor(int empresaId, int demonstrativoGerencialId);
        Task<int> BuscarDemonstrativoIdPor(int empresaId, int entradaDadoId);
    }
}
