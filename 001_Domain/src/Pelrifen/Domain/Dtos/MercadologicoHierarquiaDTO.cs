/*
 * Describes one Mercadologico node by its five level codes and its level number, with a string
 * MercadologicoId beside the numeric Id.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos
{
    public class MercadologicoHierarquiaDTO
    {
        public int EmpresaId { get; set; }
        public int Id { get; set; }
        public int Mercadologico1 { get; set; }
        public int Mercadologico2 { get; set; }
        public int Mercadologico3 { get; set; }
        public int Mercadologico4 { get; set; }
        public int Mercadologico5 { get; set; }
        public string MercadologicoId { get; set; }
        public string Descricao { get; set; }
        public int Nivel { get; set; }
    }
}
