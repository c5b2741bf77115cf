/*
 * Carries a quadro's Id, Status, Titulo, Visibilidade and Cor as plain strings.
 */
namespace Pelrifen.Domain.Dtos;

public class QuadroTarefaOutputDTO
{
    public int Id { get; set; }
    public string Status { get; set; }
    public string Titulo { get; set; }
    public string Visibilidade { get; set; }
    public string Cor { get; set; }
}
