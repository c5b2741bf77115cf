namespace Sync.Master.DTOs
{
    /// <summary>
    /// Sell-out rebate value per day (VendaRepository.BuscarValorSellOutPor).
    /// </summary>
    public class VendaValorSellOutDTO
    {
        public DateTime Data { get; set; }
        public decimal ValorSellOut { get; set; }
    }
}
