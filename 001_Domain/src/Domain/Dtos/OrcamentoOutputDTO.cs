/*
 * Budget header for a store: id, status, period, sales goal, optional last sync time and notes.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class OrcamentoOutputDTO
    {
        public int EmpresaId { get; set; }

        public int LojaId { get; set; }

        public string? NumeroLoja { get; set; }

        public int Id { get; set; }

        public string Status { get; set; }

        public DateTime Periodo { get; set; }

        public decimal MetaVenda { get; set; }

        public DateTime? DataSync { get; set; }

        public string? Observacao { get; set; }
    }
}
