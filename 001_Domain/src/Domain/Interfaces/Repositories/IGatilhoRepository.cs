/*
 * Asynchronous contract for Gatilho entities, addressed either by empresaId with an int id or by a
 * long jobId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IGatilhoRepository
    {
        Task<int> GerarId();
        Task Incluir(Gatilho gatilho);
        Task Alterar(Gatilho gatilho);
        Task Excluir(Gatilho gatilho);
        /// <summary>
        /// Atualizar and BuscarPorJobId take only the long jobId, with no empresaId, and GerarId
        /// takes no argument.
        /// </summary>
        Task Atualizar(long jobId, bool RecurringJob);
        Task<Gatilho> BuscarPorJobId(long jobId);
        Task<Gatilho> BuscarPorId(int empresaId, int id);
        Task<ICollection<GatilhoOutputDTO>> BuscarPor(int empresaId, string status);
    }
}
