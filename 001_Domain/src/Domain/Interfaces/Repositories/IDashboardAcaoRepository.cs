/*
 * Asynchronous contract for DashboardAcao records in which every member takes an empresaId or an
 * entity. GerarId returns an int for each empresaId, and the writes take the entity.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDashboardAcaoRepository
    {
        Task<int> GerarId(int empresaId);
        Task Incluir(DashboardAcao dashboardAcao);
        Task Alterar(DashboardAcao dashboardAcao);
        Task Excluir(DashboardAcao dashboardAcao);
        Task<bool> Existe(int empresaId, int id);
        Task<DashboardAcao> BuscarPor(int empresaId, int id);
        /// <summary>
        /// Returns DashboardAcaoOutputDTO items, not entities. Alterar and Excluir need the
        /// DashboardAcao entity type, which the (empresaId, id) overload returns.
        /// </summary>
        Task<ICollection<DashboardAcaoOutputDTO>> BuscarPor(int empresaId);
    }
}
