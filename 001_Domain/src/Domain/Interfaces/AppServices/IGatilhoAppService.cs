/*
 * Gatilho CRUD scoped by empresaId. Atualizar and BuscarPorJobId are keyed by a long jobId
 * instead, and Atualizar also takes a recurringJob flag.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IGatilhoAppService
{
    Task<bool> Incluir(Gatilho gatilho, UserAuthDTO userAuth);
    Task<bool> Alterar(Gatilho gatilho, UserAuthDTO userAuth);
    Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);
    Task<bool> Atualizar(long jobId, bool recurringJob);
    Task<Gatilho> BuscarPorJobId(long jobId);
    Task<Gatilho> BuscarPorId(int empresaId, int id);
    Task<ICollection<GatilhoOutputDTO>> BuscarPor(int empresaId, string status);
}
