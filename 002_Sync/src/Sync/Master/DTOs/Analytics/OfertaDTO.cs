namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// An offer (oferta) of a product: its period and prices.
    /// </summary>
    public class OfertaDTO
    {
        public int Id_Produto { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataTermino { get; set; }
        public decimal PrecoOferta { get; set; }
        public decimal PrecoNormal { get; set; }
    }
}
