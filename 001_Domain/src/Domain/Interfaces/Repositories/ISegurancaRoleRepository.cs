/*
 * Declares a parameterless read returning SegurancaRole DTOs, plus the inherited Dispose.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface ISegurancaRoleRepository : IRepositoryBase<SegurancaRole>
    {
        Task<ICollection<SegurancaRoleOutputDTO>> BuscarTodos();
    }
}
