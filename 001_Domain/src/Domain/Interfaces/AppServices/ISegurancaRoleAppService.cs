/*
 * Adds a parameterless BuscarTodos, returning output DTOs, to IAppServiceBase<SegurancaRole>.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface ISegurancaRoleAppService : IAppServiceBase<SegurancaRole>
{
    Task<ICollection<SegurancaRoleOutputDTO>> BuscarTodos();
}
