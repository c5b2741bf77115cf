/*
 * Entity for one item under a PedidoLimiteSemanaMercadologico, linked through
 * Id_PedidoLimiteSemanaMercadologico, carrying a decimal Valor, five Mercadologico values and a
 * Nivel number; Id_Loja is nullable, so an item may have no Id_Loja at all.
 */
using System.ComponentModel.DataAnnotations;

namespace Sync.Master.Entities
{
    public class PedidoLimiteSemanaMercadologicoItem
    {
        [Key]
        public int Id { get; set; }
        public int Id_PedidoLimiteSemanaMercadologico { get; set; }
        public Nullable<int> Id_Loja { get; set; }
        public int Mercadologico1 { get; set; }
        public decimal Valor { get; set; }
        public int Mercadologico2 { get; set; }
        public int Mercadologico3 { get; set; }
        public int Mercadologico4 { get; set; }
        public int Mercadologico5 { get; set; }
        public int Nivel { get; set; }
    }
}
