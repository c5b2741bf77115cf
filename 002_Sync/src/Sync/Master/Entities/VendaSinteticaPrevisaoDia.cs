/*
 * Entity that VendasSinteticaPrevisoesDiasRepository maps to public.vendasinteticaprevisaodia,
 * with a Data, a decimal Valor and a decimal Margem.
 */
using System.ComponentModel.DataAnnotations;

namespace Sync.Master.Entities
{
    public class VendaSinteticaPrevisaoDia
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Declared as long even though VendaSinteticaPrevisao.Id is int; the repository reads this
        /// column with GetInt64.
        /// </summary>
        public long Id_VendaSinteticaPrevisao { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
        public decimal Margem { get; set; }
    }
}
