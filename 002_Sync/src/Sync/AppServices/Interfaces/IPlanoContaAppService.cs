using Pelrifen.Domain.Entities;

namespace Sync.AppServices.Interfaces;

/// <summary>
/// Account plan rows; reading is synchronous.
/// </summary>
public interface IPlanoContaAppService
{
    Task<bool> Incluir(List<PlanoConta> planoContas);
    List<PlanoConta> BuscarTodos();
}
