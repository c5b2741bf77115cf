namespace Sync.Master.DTOs
{
    /// <summary>
    /// A row per supplier and Id_TipoAtendidoPedido holding an int count and a decimal total order
    /// value.
    /// </summary>
    public class PedidoCompraTipoAtendidoDTO
    {
        public int Id_Fornecedor { get; set; }
        public int Id_TipoAtendidoPedido { get; set; }
        public int Quantidade { get; set; }
        public decimal ValorPedido { get; set; }
    }
}
