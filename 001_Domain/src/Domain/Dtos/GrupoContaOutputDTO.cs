/*
 * Full view of an account group. Unlike the list view, it may be tied to a store and carries two
 * optional orderings, each null when unset.
 */
namespace Pelrifen.Domain.Dtos;

public class GrupoContaOutputDTO
{
    public int EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int Id { get; set; }
    public int? Ordem { get; set; }
    public int? OrdemFinanceiro { get; set; }
    public string Status { get; set; } = null!;
    public string Descricao { get; set; } = null!;
    public string Layout { get; set; } = null!;
    public string Tipo { get; set; } = null!;
    public string Calcular { get; set; } = null!;
}
