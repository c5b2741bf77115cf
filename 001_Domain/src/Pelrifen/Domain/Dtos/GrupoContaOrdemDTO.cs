/*
 * Pairs an account group id with its new position in a sequence.
 */
namespace Pelrifen.Domain.Dtos
{
    public class GrupoContaOrdemDTO
    {
        public int Id { get; set; }
        public int Sequencia { get; set; }
    }
}
