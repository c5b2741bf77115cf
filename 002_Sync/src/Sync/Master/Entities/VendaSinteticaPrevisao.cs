/*
 * Entity that VendasSinteticaPrevisoesRepository reads from and writes to
 * public.vendasinteticaprevisao: an Id_Loja, Mercadologico1, Data and a decimal Operacional.
 */
using System.ComponentModel.DataAnnotations;

namespace Sync.Master.Entities
{
    public class VendaSinteticaPrevisao
    {
        [Key]
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Mercadologico1 { get; set; }
        public DateTime Data { get; set; }
        public decimal Operacional { get; set; }
    }
}
