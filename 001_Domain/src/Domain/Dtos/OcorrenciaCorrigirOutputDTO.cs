/*
 * Row for correcting an occurrence: an item number, plus optional PlanoConta id, data origin,
 * layout, history id and description.
 */
using System.ComponentModel.DataAnnotations;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos
{
    public class OcorrenciaCorrigirOutputDTO
    {
        public int Item { get; set; }

        public int? PlanoContaId { get; set; }

        public EOrigemDados? Origem { get; set; }

        public string? Layout { get; set; }

        public int? HistoricoId { get; set; }

        public string? Descricao { get; set; }
    }
}
