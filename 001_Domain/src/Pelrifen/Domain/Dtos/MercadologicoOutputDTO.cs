/*
 * Lists a Mercadologico with its company, optional store, string code, status, level and
 * description.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos
{
    public class MercadologicoOutputDTO
    {
        public int EmpresaId { get; set; }
        public int? LojaId { get; set; }
        public int Id { get; set; }
        public string MercadologicoId { get; set; }
        public string Status { get; set; }
        public int Nivel { get; set; }
        public string Descricao { get; set; }
    }
}
