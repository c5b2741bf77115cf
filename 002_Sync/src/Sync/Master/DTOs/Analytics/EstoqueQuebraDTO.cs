namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Breakage value at cost (quebra) per store.
    /// </summary>
    public class EstoqueQuebraDTO
    {
        public int Id_Loja { get; set; }
        public decimal Valor { get; set; }
    }
}
