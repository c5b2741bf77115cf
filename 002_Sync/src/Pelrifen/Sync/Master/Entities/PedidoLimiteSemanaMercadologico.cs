/*
 * Data record with a Key Id, a Descricao, a DataInicio-to-DataTermino range and an
 * Id_TipoOrcamentoCompra value.
 */
namespace Pelrifen.Sync.Master.Entities
{
    public class PedidoLimiteSemanaMercadologico
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int Id { get; set; }

        public String Descricao { get; set; }

        public DateTime DataInicio { get; set; }

        public DateTime DataTermino { get; set; }

        public int Id_TipoOrcamentoCompra { get; set; }
    }
}
