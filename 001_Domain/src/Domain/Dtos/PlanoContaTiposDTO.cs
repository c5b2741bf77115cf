/*
 * Links a PlanoConta id to a tag id and an optional tag text.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class PlanoContaTiposDTO
    {
        public int PlanoContaId { get; set; }

        public int TagId { get; set; }

        public string? Tag { get; set; }
    }
}
