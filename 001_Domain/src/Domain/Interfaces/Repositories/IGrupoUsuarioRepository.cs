/*
 * Asynchronous contract that generates ids per empresaId and writes and deletes GrupoUsuario
 * entities. It reads one entity by empresaId and id, or output DTOs by status.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IGrupoUsuarioRepository
    {
        Task<int> GerarId(int empresaId);
        Task Incluir(GrupoUsuario grupoUsuario);
        Task Alterar(GrupoUsuario grupoUsuario);
        Task Excluir(GrupoUsuario grupoUsuario);
        /// <summary>
        /// Named BuscarPorId rather than given as a BuscarPor overload. The DTO lookup below takes
        /// empresaId and a status string.
        /// </summary>
        Task<GrupoUsuario> BuscarPorId(int empresaId, int id);
        Task<ICollection<GrupoUsuarioOutputDTO>> BuscarPor(int empresaId, string status);
    }
}
