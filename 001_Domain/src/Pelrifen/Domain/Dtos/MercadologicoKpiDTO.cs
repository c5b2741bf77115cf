/*
 * Holds loss, breakage and consumption KPIs for one Mercadologico id in a company, optionally for
 * a single store.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos
{
    public class MercadologicoKpiDTO
    {
        public int EmpresaId { get; set; }
        public int? LojaId { get; set; }
        public int Id { get; set; }
        public decimal PerdaKPI { get; set; }
        public decimal QuebraKPI { get; set; }
        public decimal ConsumoKPI { get; set; }
    }
}
