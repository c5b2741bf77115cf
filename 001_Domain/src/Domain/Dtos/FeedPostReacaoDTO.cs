/*
 * Records one user's reaction to one post, with the reaction kind as an enum.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

public class FeedPostReacaoDTO
{
    public long PostId { get; set; }
    public int UsuarioId { get; set; }
    public EPostReacaoType ReacaoId { get; set; }
}
