/*
 * Post writes only; Excluir keys a post by empresaId and a long id.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IPostAppService
{
    Task<bool> Incluir(Post post, UserAuthDTO userAuth);
    Task<bool> Alterar(Post post, UserAuthDTO userAuth);
    Task<bool> Excluir(int empresaId, long id, UserAuthDTO userAuth);
}
