/*
 * Declares asynchronous create, change and delete for DashboardAcao entities addressed by
 * empresaId and an int id. GerarId supplies that id per empresaId, and the empresaId-only lookup
 * returns DashboardAcaoOutputDTO projections.
 */
using Pelrifen.Domain.Dtos;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDashboardAcaoRepository
    {
        Task<int> GerarId(int empresaId);
        Task Incluir(Entities.DashboardAcao dashboardAcao);
        Task Alterar(Entities.DashboardAcao dashboardAcao);
        Task Excluir(Entities.DashboardAcao dashboardAcao);

        Task<bool> Existe(int empresaId, int id);
        Task<Entities.DashboardAcao> BuscarPor(int empresaId, int id);
        Task<ICollection<DashboardAcaoOutputDTO>> BuscarPor(int empresaId);
    }
}
