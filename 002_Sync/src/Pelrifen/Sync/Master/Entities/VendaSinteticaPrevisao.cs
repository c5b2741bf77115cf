/*
 * Row of table vendasinteticaprevisao as mapped by VendasSinteticaPrevisoesRepository: Id,
 * Id_Loja, Mercadologico1, Data and decimal Operacional.
 */
namespace Pelrifen.Sync.Master.Entities
{
    public class VendaSinteticaPrevisao
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int Id { get; set; }

        public int Id_Loja { get; set; }

        public int Mercadologico1 { get; set; }

        public DateTime Data { get; set; }

        public decimal Operacional { get; set; }

    }
}
