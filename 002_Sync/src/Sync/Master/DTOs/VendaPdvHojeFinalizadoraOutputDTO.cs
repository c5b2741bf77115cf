namespace Sync.Master.DTOs
{
    /// <summary>
    /// Today's point-of-sale total per payment method.
    /// </summary>
    public class VendaPdvHojeFinalizadoraOutputDTO
    {
        public string Descricao { get; set; }
        public decimal Valor { get; set; }
    }
}
