/*
 * Row of vendasinteticaprevisaodia; Id_VendaSinteticaPrevisao is a long, although
 * VendaSinteticaPrevisao.Id is an int.
 */
namespace Pelrifen.Sync.Master.Entities
{
    public class VendaSinteticaPrevisaoDia
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int Id { get; set; }

        public long Id_VendaSinteticaPrevisao { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
        public decimal Margem { get; set; }
    }
}
