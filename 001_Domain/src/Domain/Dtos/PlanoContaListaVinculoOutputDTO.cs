/*
 * List row of a PlanoConta together with one linked tag, given as a string id and its text.
 */
using System.ComponentModel.DataAnnotations;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos
{
    public class PlanoContaListaVinculoOutputDTO
    {
        public int Id { get; set; }

        public string? Status { get; set; }

        public string? Tipo { get; set; }
        
        public string? Fluxo { get; set; }

        public string? Layout { get; set; }

        public string? Descricao { get; set; }

        public string? TagId { get; set; }

        public string? Tag { get; set; }
    }
}
