/*
 * Pairs a PlanoConta id with its KPI value.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class PlanoContaKpiDTO
    {
        public int Id { get; set; }

        public decimal Kpi { get; set; }
    }
}
