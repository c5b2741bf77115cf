namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row for one dated decimal Valor moved from Id_Origem to Id_Destino.
    /// </summary>
    public class EstoqueTransferenciaInternaDTO
    {
        public int Id_Loja { get; set; }
        public DateTime Data { get; set; }
        public int Id_Origem { get; set; }
        public int Id_Destino { get; set; }
        public decimal Valor { get; set; }
    }
}
