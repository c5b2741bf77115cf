namespace Sync.Master.DTOs
{
    /// <summary>
    /// Number of point-of-sale receipts per store and day.
    /// </summary>
    public class VendaPdvCupomOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public DateTime Data { get; set; }
        public int QuantidadeCupom { get; set; }
    }
}
