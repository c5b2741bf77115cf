namespace Sync.Master.DTOs
{
    /// <summary>
    /// Today's point-of-sale figures per store and merchandise category.
    /// </summary>
    public class VendaPdvHojeMercadologicoOutputDTO
    {
        public int Id_Loja { get; set; }
        public int Id_Mercadologico { get; set; }
        public string Mercadologico { get; set; }
        public int Nivel { get; set; }
        public decimal VendaLiquida { get; set; }
        public decimal VendaComOferta { get; set; }
    }
}
