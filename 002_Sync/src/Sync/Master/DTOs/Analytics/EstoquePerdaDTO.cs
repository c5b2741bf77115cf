namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Loss value at cost (perda) per store.
    /// </summary>
    public class EstoquePerdaDTO
    {
        public int Id_Loja { get; set; }
        public decimal Valor { get; set; }
    }
}
