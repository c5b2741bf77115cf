/*
 * Records one edited purchase-limit adjustment: the store, the Mercadologico, the date and the
 * adjustment percentage applied.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Pelrifen.Domain.Dtos
{
    public class LimiteCompraEditadoDTO
    {
        public int LojaId { get; set; }
        
        public int MercadologicoId { get; set; }
        
        public DateTime Data { get; set; }

        public decimal PercentualAjusteLimiteCompra { get; set; }
    }
}
