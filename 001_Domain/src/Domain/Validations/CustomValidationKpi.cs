/*
 * A validation attribute that enforces a sign on a decimal KPI from the Fluxo of the object being
 * validated. Fluxo "E" rejects negatives, "S" rejects positives, and zero passes both.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Validations
{
    public class CustomValidationKpi : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Unboxing needs a boxed decimal: null throws NullReferenceException, and another
            // numeric type throws InvalidCastException.
            decimal valor = (decimal)value;

            var fluxo = string.Empty;

            // Matches exact types only, so a subclass or any other object leaves fluxo empty and
            // always passes.
            if (validationContext.ObjectInstance.GetType() == typeof(PlanoConta))
            {
                fluxo = ((PlanoConta)validationContext.ObjectInstance).Fluxo;
            }
            else if (validationContext.ObjectInstance.GetType() == typeof(PlanoContaListaKpiOutputDTO))
            {
                fluxo = ((PlanoContaListaKpiOutputDTO)validationContext.ObjectInstance).Fluxo;
            }

            if (fluxo == "E" && valor < 0)
            {
                return new ValidationResult("Obrigatório KPI positivo.");
            }
            else if (fluxo == "S" && valor > 0)
            {
                return new ValidationResult("Obrigatório KPI negativo.");
            }

            return ValidationResult.Success;
        }
    }
}
