/*
 * Carries one decimal percentage set per pair of Id_Loja and Id_Mercadologico as a mutable
 * property bag, with no validation or computation.
 */
namespace Sync.Master.DTOs
{
    public class BaseMercadologicoOutputDTO
    {
        public int Id_Loja { get; set; }
        public int Id_Mercadologico { get; set; }
        public decimal PercentualCMV { get; set; }
        public decimal PercentualConsumo { get; set; }
        public decimal PercentualPerda { get; set; }
        public decimal PercentualQuebra { get; set; }
    }
}
