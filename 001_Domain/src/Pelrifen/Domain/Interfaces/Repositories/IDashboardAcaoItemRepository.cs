/*
 * Declares bulk insertion of DashboardAcaoItem entities and a lookup of those under one
 * dashboardAcaoId within an empresaId.
 */
namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDashboardAcaoItemRepository
    {
        Task Incluir(ICollection<Entities.DashboardAcaoItem> dashboardAcoesItens);
        Task<ICollection<Entities.DashboardAcaoItem>> BuscarPor(int empresaId, int dashboardAcaoId);
    }
}
