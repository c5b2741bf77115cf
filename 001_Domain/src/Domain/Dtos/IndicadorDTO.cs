/*
 * A dated decimal indicator value for a company; Descricao starts empty, never null.
 */
namespace Pelrifen.Domain.Dtos;

public class IndicadorDTO
{
    public int EmpresaId { get; set; }
    public int Id { get; set; }
    public string Descricao { get; set; } = string.Empty;
    public DateTime Data { get; set; }
    public decimal Valor { get; set; }
}
