namespace Sync.Master.DTOs
{
    /// <summary>
    /// Number of point-of-sale receipts per merchandise category, store and day.
    /// </summary>
    public class VendaPdvCupomMercadologicoOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Mercadologico { get; set; }
        public int Nivel { get; set; }
        public DateTime Data { get; set; }
        public int QuantidadeCupom { get; set; }
    }
}
