using Domain.Dtos;
using Domain.Entities;

namespace Domain.Interfaces.AppServices;

/// <summary>
/// Security-role contract on the base service.
/// </summary>
public interface ISegurancaRoleAppService : IAppServiceBase<SegurancaRole>
{
    /// <summary>
    /// Returns every role, with no company scope.
    /// </summary>
    Task<ICollection<SegurancaRoleOutputDTO>> BuscarTodos();
}
