/*
 * Gives the PlanoConta with this id a sequence position.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class PlanoContaOrdemDTO
    {
        public int Id { get; set; }

        public int Sequencia { get; set; }
    }
}
