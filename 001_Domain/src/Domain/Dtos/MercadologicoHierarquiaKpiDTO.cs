/*
 * The same hierarchy node as MercadologicoHierarquiaDTO, plus three decimal KPI values for loss,
 * breakage and consumption, so one row carries both the position and its indicators.
 */
namespace Pelrifen.Domain.Dtos;

public class MercadologicoHierarquiaKpiDTO
{
    public int EmpresaId { get; set; }
    public int Id { get; set; }
    public int Mercadologico1 { get; set; }
    public int Mercadologico2 { get; set; }
    public int Mercadologico3 { get; set; }
    public int Mercadologico4 { get; set; }
    public int Mercadologico5 { get; set; }
    public string MercadologicoId { get; set; } = string.Empty;
    public string Descricao { get; set; } = null!;
    public int Nivel { get; set; }
    public decimal PerdaKpi { get; set; }
    public decimal QuebraKpi { get; set; }
    public decimal ConsumoKpi { get; set; }
}
