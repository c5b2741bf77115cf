/*
 * Carries one row of plain settable properties: Id_Loja and Id_Mercadologico keys, a Data date, a
 * Dezena number and a decimal PercentualParticipacao, with no behavior.
 */
using System.Text.Json;

namespace Sync.Master.DTOs
{
    public class BaseMercadologicoDiarioOutputDTO
    {
        public int Id_Loja { get; set; }
        public int Id_Mercadologico { get; set; }
        public DateTime Data { get; set; }
        public int Dezena { get; set; }
        public decimal PercentualParticipacao { get; set; }
    }
}
