/*
 * Extends IAppServiceBase<SegurancaRole> with one parameterless read returning
 * SegurancaRoleOutputDTO items, so it takes no empresaId scope.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ISegurancaRoleAppService : IAppServiceBase<SegurancaRole>
    {
        Task<ICollection<SegurancaRoleOutputDTO>> BuscarTodos();
    }
}
