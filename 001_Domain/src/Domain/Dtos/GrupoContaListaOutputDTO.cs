/*
 * Lists one account group of a company with its status, description, layout and type as strings.
 */
namespace Pelrifen.Domain.Dtos;

public class GrupoContaListaOutputDTO
{
    public int EmpresaId { get; set; }
    public int Id { get; set; }
    public string Status { get; set; } = null!;
    public string Descricao { get; set; } = null!;
    public string Layout { get; set; } = null!;
    public string Tipo { get; set; } = null!;
}
