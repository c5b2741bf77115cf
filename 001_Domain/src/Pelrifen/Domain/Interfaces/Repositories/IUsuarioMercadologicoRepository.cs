/*
 * Links users to mercadologico entries: batch link and unlink, deletion of all links for one user,
 * and a lookup by user id.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IUsuarioMercadologicoRepository : IRepositoryBase<UsuarioMercadologico>
{
    Task Excluir (int usuarioId);
    Task Vincular(ICollection<UsuarioMercadologico> usuarioMercadologico);
    Task Desvincular(ICollection<UsuarioMercadologico> usuarioMercadologico);
    Task<ICollection<UsuarioMercadologico>> BuscarPor(int usuarioId);	
}
