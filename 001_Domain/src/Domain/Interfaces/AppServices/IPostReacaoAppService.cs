/*
 * Reactions are added as a PostReacao entity but removed by postId and a short reacaoId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IPostReacaoAppService
{
    Task<bool> Incluir(PostReacao postReacao, UserAuthDTO userAuth);
    Task<bool> Excluir(long postId, short reacaoId, UserAuthDTO userAuth);
}
