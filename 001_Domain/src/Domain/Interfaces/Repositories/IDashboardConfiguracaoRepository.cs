/*
 * Extends IRepositoryBase<DashboardConfiguracao> with async members that insert one configuration
 * or a collection and alter one. They read it back as an entity by empresaId and id, or as output
 * DTOs by empresaId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDashboardConfiguracaoRepository : IRepositoryBase<DashboardConfiguracao>
    {
        Task Incluir(ICollection<DashboardConfiguracao> dashboardConfiguracoes);
        Task Incluir(DashboardConfiguracao dashboardConfiguracao);
        Task Alterar(DashboardConfiguracao dashboardConfiguracao);
        /// <summary>
        /// Takes only empresaId, with no id, unlike BuscarPor(empresaId, id).
        /// </summary>
        Task<bool> Existe(int empresaId);
        Task<DashboardConfiguracao> BuscarPor(int empresaId, int id);
        Task<ICollection<DashboardConfiguracaoOutputDTO>> BuscarPor(int empresaId);
    }
}
