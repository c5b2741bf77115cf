/*
 * Stores DashboardConfiguracao entries per company. Incluir accepts either a single entry or a
 * collection, and Alterar updates one entry. Lookups fetch one entry by empresaId and id, or all
 * entries for an empresaId as output DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IDashboardConfiguracaoAppService : IAppServiceBase<DashboardConfiguracao>
{
    Task<bool> Incluir(ICollection<DashboardConfiguracao> dashboardConfiguracoes, UserAuthDTO userAuth);
    Task<bool> Incluir(DashboardConfiguracao dashboardConfiguracao, UserAuthDTO userAuth);
    Task<bool> Alterar(DashboardConfiguracao dashboardConfiguracao, UserAuthDTO userAuth);
    Task<DashboardConfiguracao> BuscarPor(int empresaId, int id);
    Task<ICollection<DashboardConfiguracaoOutputDTO>> BuscarPor(int empresaId);
}
