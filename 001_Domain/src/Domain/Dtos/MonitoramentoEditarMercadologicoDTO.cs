/*
 * Request to add or remove one Mercadologico, identified by a string id, with its status,
 * description and level, for a numbered item.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class MonitoramentoEditarMercadologicoDTO
    {
        public int Item { get; set; }
        public bool Adicionar { get; set; }

        public string MercadologicoId { get; set; }

        public string Status { get; set; }

        public string Descricao { get; set; }
        public int Nivel { get; set; }
    }
}
