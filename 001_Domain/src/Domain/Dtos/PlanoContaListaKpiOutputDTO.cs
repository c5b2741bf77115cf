/*
 * List row for editing a PlanoConta KPI, with an Editado flag and descriptive text fields.
 */
using System.ComponentModel.DataAnnotations;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Validations;

namespace Pelrifen.Domain.Dtos
{
    public class PlanoContaListaKpiOutputDTO
    {
        public int Id { get; set; }

        public bool Editado { get; set; }

        public string? Status { get; set; }

        public string? Tipo { get; set; }
        
        public string? Fluxo { get; set; }

        public string? Layout { get; set; }

        public string? Descricao { get; set; }

        /// <summary>
        /// Checked by CustomValidationKpi when data annotation validation runs on this object.
        /// </summary>
        [CustomValidationKpi]
        public decimal Kpi { get; set; }
    }
}
