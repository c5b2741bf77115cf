/*
 * Declares insertion of DemonstrativoGerencialItem entities and lookups scoped by empresaId, with
 * the same shape as the financial item contract. Lists of ids return entities or horizontal DTOs,
 * and a single id returns output DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDemonstrativoGerencialItemRepository
    {
        Task Incluir(DemonstrativoGerencialItem demonstrativoGerencialItem);
        Task Incluir(ICollection<DemonstrativoGerencialItem> demonstrativoGerencialItens);
        
        Task<ICollection<DemonstrativoGerencialItem>> BuscarPor(int empresaId, List<int> demonstrativoGerencialId);
        Task<ICollection<DemonstrativoGerencialItemOutputDTO>> BuscarPor(int empresaId, int demonstrativoGerencialId);
        Task<ICollection<DemonstrativoGerencialItemOutputDTO>> BuscarHorizontalPor(int empresaId, List<int> demonstrativoGerencialId);
    }
}
