/*
 * Links users to roles: batch link and unlink, deletion of all role links for one user, and a
 * lookup by user id.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IUsuarioRoleRepository : IRepositoryBase<UsuarioRole>
{
    Task Excluir (int usuarioId);
    Task Vincular(ICollection<UsuarioRole> usuarioRole);
    Task Desvincular(ICollection<UsuarioRole> usuarioRole);
    Task<ICollection<UsuarioRole>> BuscarPor(int usuarioId);
}
