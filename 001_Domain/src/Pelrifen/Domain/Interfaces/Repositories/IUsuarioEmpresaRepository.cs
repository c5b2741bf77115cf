/*
 * Links users to companies: links and unlinks in batches, deletes all links for one user, and
 * lists ids per company and user.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IUsuarioEmpresaRepository : IRepositoryBase<UsuarioEmpresa>
{
    Task Excluir (int usuarioId);
    Task Vincular(ICollection<UsuarioEmpresa> usuarioEmpresa);
    Task Desvincular(ICollection<UsuarioEmpresa> usuarioEmpresa);
    Task<List<int>> BuscarPor(int empresaId, int usuarioId);
}
