/*
 * A user group of a company, optionally tied to a store.
 */
namespace Pelrifen.Domain.Dtos;

public class GrupoUsuarioOutputDTO
{
    public int EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int Id { get; set; }
    public string Status { get; set; } = null!;
    public string Nome { get; set; } = null!;
}
