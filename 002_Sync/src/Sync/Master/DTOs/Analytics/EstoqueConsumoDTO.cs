namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Internal-use value at cost (consumo) per store.
    /// </summary>
    public class EstoqueConsumoDTO
    {
        public int Id_Loja { get; set; }
        public decimal Valor { get; set; }
    }
}
