/*
 * Stores a collection of DashboardAcaoItem entities in one Incluir call and returns them by an
 * empresaId and dashboardAcaoId pair.
 */
namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDashboardAcaoItemRepository
    {
        Task Incluir(ICollection<Domain.Entities.DashboardAcaoItem> dashboardAcoesItens);
        Task<ICollection<Domain.Entities.DashboardAcaoItem>> BuscarPor(int empresaId, int dashboardAcaoId);
    }
}
