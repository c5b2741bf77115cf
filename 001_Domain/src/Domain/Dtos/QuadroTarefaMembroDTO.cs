/*
 * Carries a quadro's Id with its Titulo, Visibilidade and Cor text.
 */
namespace Pelrifen.Domain.Dtos;

public class QuadroTarefaMembroDTO
{
    public int      Id { get; set; }
    public string   Titulo { get; set; }
    public string   Visibilidade { get; set; }
    public string   Cor { get; set; }
}
