/*
 * Manages DashboardAcao records scoped by empresaId and returns dashboard output for a
 * DashboardFilter. It does not extend IAppServiceBase, so it declares no Dispose. Excluir and
 * BuscarAcaoPor need both empresaId and dashboardAcaoId for a single action.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IDashboardAppService
{
    Task<bool> Incluir(DashboardAcao dashboardAcao, UserAuthDTO userAuth);
    Task<bool> Alterar(DashboardAcao dashboardAcao, UserAuthDTO userAuth);
    Task<bool> Excluir(int empresaId, int dashboardAcaoId, UserAuthDTO userAuth);
    Task<DashboardAcao> BuscarAcaoPor(int empresaId, int dashboardAcaoId);
    Task<ICollection<DashboardAcaoOutputDTO>> BuscarAcaoPor(int empresaId);
    Task<ICollection<DashboardOutputDTO>> BuscarPor(int empresaId, DashboardFilter filter);
}
