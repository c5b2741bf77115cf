/*
 * Extends IRepositoryBase for DashboardConfiguracao with insertion of one entity or a collection,
 * alteration, and lookups by empresaId. Entities come back for an empresaId and id pair, and
 * output DTOs for a whole empresaId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDashboardConfiguracaoRepository :IRepositoryBase<DashboardConfiguracao>
    {
        Task Incluir(ICollection<DashboardConfiguracao> dashboardConfiguracoes);
        Task Incluir(DashboardConfiguracao dashboardConfiguracao);
        Task Alterar(DashboardConfiguracao dashboardConfiguracao);

        /// <summary>
        /// Takes only empresaId, so it checks at the company level rather than for one id.
        /// </summary>
        Task<bool> Existe(int empresaId);
        Task<DashboardConfiguracao> BuscarPor(int empresaId, int id);
        Task<ICollection<DashboardConfiguracaoOutputDTO>> BuscarPor(int empresaId);
    }
}
