/*
 * One PlanoConta entry as listed for data input: id, status, entry, layout and description, all
 * optional text.
 */
using System.ComponentModel.DataAnnotations;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos
{
    public class PlanoContaEntradaDadoOutputDTO
    {
        public int Id { get; set; }

        public string? Status { get; set; }

        public string? Entrada { get; set; }

        public string? Layout { get; set; }

        public string? Descricao { get; set; }
    }
}
