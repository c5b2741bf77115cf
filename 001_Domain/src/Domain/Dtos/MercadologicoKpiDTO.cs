/*
 * Loss, breakage and consumption KPIs for one Mercadologico, optionally scoped to a store.
 */
namespace Pelrifen.Domain.Dtos;

public class MercadologicoKpiDTO
{
    public int EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int Id { get; set; }
    public decimal PerdaKPI { get; set; }
    public decimal QuebraKPI { get; set; }
    public decimal ConsumoKPI { get; set; }
}
