/*
 * Ranks one described item by its decimal value and a float percentage.
 */
namespace Pelrifen.Domain.Dtos.Controller;

public class FluxoFinanceiroTopDTO
{
    public int Id { get; set; }
    public string Descricao { get; set; }
    public decimal Valor { get; set; }
    /// <summary>
    /// Unlike the participation DTO, this class has no formatted label, so callers format the
    /// percentage themselves.
    /// </summary>
    public float Percentual { get; set; }

}
