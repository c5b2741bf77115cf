/*
 * Asynchronous contract that generates ids per empresaId, inserts and deletes
 * DemonstrativoGerencial entities, and reads them singly or as filtered output DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDemonstrativoGerencialRepository
    {
        Task<int> GerarId(int empresaId);
        Task Incluir(DemonstrativoGerencial demonstrativoGerencial);
        Task Excluir(DemonstrativoGerencial demonstrativoGerencial);
        Task<bool> Existe(int empresaId, int Id);
        Task<DemonstrativoGerencial> BuscarPor(int empresaId, int id);
        /// <summary>
        /// Here tipo comes before periodoInicial and periodoFinal, unlike
        /// IDemonstrativoFinanceiroRepository, so a positional call copied between the two does not
        /// compile.
        /// </summary>
        Task<ICollection<DemonstrativoGerencialOutputDTO>> BuscarPor(int empresaId, List<int> lojasId, string tipo, DateTime periodoInicial, DateTime periodoFinal);
    }
}
