namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row for one Id_Mercadologico at a given Nivel and Data, holding stock, average
    /// sale quantity, Troca and CestaBasica as decimals.
    /// </summary>
    public class EstoqueOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Mercadologico { get; set; }
        public int Nivel { get; set; }
        public DateTime Data { get; set; }
        public decimal Estoque { get; set; }
        public decimal QuantidadeVendaMedia { get; set; }
        public decimal Troca { get; set; }
        public decimal CestaBasica { get; set; }
    }
}
