/*
 * Security role contract returning all roles as output DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface ISegurancaRoleRepository : IRepositoryBase<SegurancaRole>
{
    Task<ICollection<SegurancaRoleOutputDTO>> BuscarTodos();
}
