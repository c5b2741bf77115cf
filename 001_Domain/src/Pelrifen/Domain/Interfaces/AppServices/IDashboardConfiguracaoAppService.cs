/*
 * Declares DashboardConfiguracao operations. Incluir is overloaded for one item or a collection,
 * and writes take a UserAuthDTO and return bool. Reads need an empresaId, plus an id when fetching
 * a single entity.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IDashboardConfiguracaoAppService : IAppServiceBase<DashboardConfiguracao>
    {
        Task<bool> Incluir(ICollection<DashboardConfiguracao> dashboardConfiguracoes, UserAuthDTO userAuth);

        Task<bool> Incluir(DashboardConfiguracao dashboardConfiguracao, UserAuthDTO userAuth);

        Task<bool> Alterar(DashboardConfiguracao dashboardConfiguracao, UserAuthDTO userAuth);

        Task<DashboardConfiguracao> BuscarPor(int empresaId, int id);

        Task<ICollection<DashboardConfiguracaoOutputDTO>> BuscarPor(int empresaId);
    }
}
