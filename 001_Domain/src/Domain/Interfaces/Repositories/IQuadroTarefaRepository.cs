/*
 * Declares QuadroTarefa storage: an int id generator per empresa, entity writes, a lookup by id,
 * and DTO reads by usuarioId or by status.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IQuadroTarefaRepository
    {
        Task<int> GerarId(int empresaId);
        Task Incluir(QuadroTarefa quadroTarefa);
        Task Alterar(QuadroTarefa quadroTarefa);
        Task Excluir(QuadroTarefa quadroTarefa);
        Task<QuadroTarefa> BuscarPorId(int empresaId, int id);
        Task<ICollection<QuadroTarefaMembroDTO>> BuscarPorUsuarioId(int empresaId, int usuarioId);
        Task<ICollection<QuadroTarefaOutputDTO>> BuscarPor(int empresaId, string status);
    }
}
