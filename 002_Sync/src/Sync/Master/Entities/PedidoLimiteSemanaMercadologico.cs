/*
 * Header entity with a [Key] Id, a non-nullable Descricao, a DataInicio to DataTermino span and an
 * Id_TipoOrcamentoCompra reference, with no logic of its own.
 */
using System.ComponentModel.DataAnnotations;

namespace Sync.Master.Entities
{
    public class PedidoLimiteSemanaMercadologico
    {
        [Key]
        public int Id { get; set; }
        public String Descricao { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataTermino { get; set; }
        public int Id_TipoOrcamentoCompra { get; set; }
    }
}
