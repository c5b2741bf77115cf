/*
 * Declares PostComentario insert and delete, a text update by id and postId, an entity lookup, and
 * DTO reads that also take a usuarioId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IPostComentarioRepository
    {
        Task Incluir(PostComentario postComentario);
        Task Excluir(PostComentario postComentario);
        Task Atualizar(long id, long postId, string comentario);
        Task<PostComentario> BuscarPor(long id, long postId);
        Task<FeedPostComentarioDTO> BuscarPorId(long id, int usuarioId);
        Task <ICollection<FeedPostComentarioDTO>> BuscarPorPostId(long postId, int usuarioId);        
    }
}
