/*
 * Full PlanoConta record for a company: status, type, flow, entry, layout and description, a KPI
 * value and a ContaSinteticoId reference.
 */
using System.ComponentModel.DataAnnotations;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos
{
    public class PlanoContaOutputDTO
    {
        public int EmpresaId { get; set; }

        public int Id { get; set; }

        public string? Status { get; set; }

        public string? Tipo { get; set; }
        
        public string? Fluxo { get; set; }

        public string? Entrada { get; set; }

        public string? Layout { get; set; }

        public string? Descricao { get; set; }

        public decimal Kpi { get; set; }

        public int ContaSinteticoId { get; set; }
    }
}
