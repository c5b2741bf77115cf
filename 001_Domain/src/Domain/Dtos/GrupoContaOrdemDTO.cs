/*
 * Pairs an account group id with its position in an ordering.
 */
namespace Pelrifen.Domain.Dtos;

public class GrupoContaOrdemDTO
{
    public int Id { get; set; }
    public int Sequencia { get; set; }
}
