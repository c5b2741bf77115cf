/*
 * Data record with a Key Id, its parent Id_PedidoLimiteSemanaMercadologico, five Mercadologico
 * levels, a Nivel and a decimal Valor. Id_Loja is int?, so an item may carry no Id_Loja at all.
 */
namespace Pelrifen.Sync.Master.Entities
{
    public class PedidoLimiteSemanaMercadologicoItem
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int Id { get; set; }
        public int Id_PedidoLimiteSemanaMercadologico { get; set; }
        public int? Id_Loja { get; set; }
        public int Mercadologico1 { get; set; }
        public decimal Valor { get; set; }
        public int Mercadologico2 { get; set; }
        public int Mercadologico3 { get; set; }
        public int Mercadologico4 { get; set; }
        public int Mercadologico5 { get; set; }
        public int Nivel { get; set; }
    }
}
