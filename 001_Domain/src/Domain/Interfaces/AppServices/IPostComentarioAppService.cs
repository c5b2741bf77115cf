/*
 * Comment contract for posts. Excluir and Atualizar identify a comment by its own long id together
 * with its postId, and BuscarPor lists by postId with the caller's UserAuthDTO.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IPostComentarioAppService
{
    Task<bool> Incluir(PostComentario postComentario, UserAuthDTO userAuth);
    Task<bool> Excluir(long id, long postId, UserAuthDTO userAuth);
    Task<bool> Atualizar(long id, long postId, string comentario, UserAuthDTO userAuth);

    Task<ICollection<FeedPostComentarioDTO>> BuscarPor(long postId, UserAuthDTO userAuth);
}
