namespace Sync.Master.DTOs
{
    /// <summary>
    /// A row per store, Id_Mercadologico and Nivel, with dated decimal totals for exit and entry
    /// cost with tax.
    /// </summary>
    public class EstoqueTransformadoDTO
    {
        public int Id_Loja { get; set; }
        public DateTime Data { get; set; }
        public int Id_Mercadologico { get; set; }
        public int Nivel { get; set; }
        public decimal TotalCustoComImpostoSaida { get; set; }
        public decimal TotalCustoComImpostoEntrada { get; set; }
    }
}
