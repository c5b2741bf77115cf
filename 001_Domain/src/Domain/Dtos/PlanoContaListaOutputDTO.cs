/*
 * List row of a PlanoConta with two optional ordering numbers, Ordem and OrdemFinanceiro, beside
 * status, type, flow, layout and description.
 */
using System.ComponentModel.DataAnnotations;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos
{
    public class PlanoContaListaOutputDTO
    {
        public int Id { get; set; }

        public int? Ordem { get; set; }
        public int? OrdemFinanceiro { get; set; }

        public string? Status { get; set; }

        public string? Tipo { get; set; }
        
        public string? Fluxo { get; set; }

        public string? Layout { get; set; }

        public string? Descricao { get; set; }
    }
}
