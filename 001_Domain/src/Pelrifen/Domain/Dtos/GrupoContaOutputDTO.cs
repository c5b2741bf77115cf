/*
 * Returns an account group with an optional store, two optional order numbers (Ordem and
 * OrdemFinanceiro), and its status, description, layout, type and Calcular setting.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos;
public class GrupoContaOutputDTO
{
    public int EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int Id { get; set; }
    public int? Ordem { get; set; }
    public int? OrdemFinanceiro { get; set; }
    public string Status { get; set; }
    public string Descricao { get; set; }
    public string Layout { get; set; }
    public string Tipo { get; set; }
    public string Calcular { get; set; }
}
