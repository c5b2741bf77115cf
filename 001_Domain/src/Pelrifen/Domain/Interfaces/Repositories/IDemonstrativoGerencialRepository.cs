/*
 * Declares the storage contract for DemonstrativoGerencial headers: per-empresaId id generation,
 * insertion, deletion, an existence check and lookups.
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
        /// The tipo string comes before the period dates here, the reverse of the financial
        /// repository's BuscarPor.
        /// </summary>
        Task<ICollection<DemonstrativoGerencialOutputDTO>> BuscarPor(int empresaId, List<int> lojasId, string tipo, DateTime periodoInicial, DateTime periodoFinal);
    }
}
