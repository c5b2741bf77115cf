/*
 * Declares operations on DashboardAcao records plus a dashboard query. Writes take a UserAuthDTO
 * and return bool. Reads are keyed by an int empresaId and return an entity, action DTOs, or
 * DashboardOutputDTO rows filtered by a DashboardFilter.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    /// <summary>
    /// Does not extend IAppServiceBase, so it declares no Dispose.
    /// </summary>
    public interface IDashboardAppService
    {
        Task<bool> Incluir(DashboardAcao dashboardAcao, UserAuthDTO userAuth);

        Task<bool> Alterar(DashboardAcao dashboardAcao, UserAuthDTO userAuth);

        Task<bool> Excluir(int empresaId, int dashboardAcaoId, UserAuthDTO userAuth);

        Task<DashboardAcao> BuscarAcaoPor(int empresaId, int dashboardAcaoId);

        Task<ICollection<DashboardAcaoOutputDTO>> BuscarAcaoPor(int empresaId);
        
        Task<ICollection<DashboardOutputDTO>> BuscarPor(int empresaId, DashboardFilter filter);
    }
}
