/*
 * Describes one data quality finding for a store and routine: the value concerned, the kind of
 * information, a detail text and a suggested action.
 */
using System.ComponentModel.DataAnnotations;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos
{
    public class MetricaQualidadeDadoDTO
    {
        public int Id { get; set; }

        public string? NumeroLoja { get; set; }

        public ETipoRotina Rotina { get; set; }

        public string? Valor { get; set; }

        public ETipoInformacao Informacao { get; set; }

        public string? Detalhe { get; set; }

        public string? Acao { get; set; }
    }
}
