namespace Sync.Master.DTOs.Analytics
{
    /// <summary>
    /// Internal-use value at cost (consumo) per store.
    /// </summary>
    public class EstoqueConsumoDTO
    {
        public int Id_Loja { get; set; }
        public decimal Valor { get; set; }
        public string LojaApelido { get; set; }
        public int ProdutoId { get; set; }
        public int MercadologicoId { get; set; }
        public decimal Quantidade { get; set; }
        public string Motivo { get; set; }
    }
}
