/*
 * Holds the net and offer sales for one store and one Mercadologico entry, with its id, name and
 * Nivel.
 */
namespace Pelrifen.Domain.Dtos
{
    public class VendaPdvMercadologicoDTO
    {
        public int Id_Loja { get; set; }
        public int Id_Mercadologico { get; set; }
        public string Mercadologico { get; set; }
        public int Nivel { get; set; }
        public decimal VendaLiquida { get; set; }
        public decimal VendaComOferta { get; set; }
    }
}
