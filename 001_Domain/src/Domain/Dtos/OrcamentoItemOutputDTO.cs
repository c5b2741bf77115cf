/*
 * One dated budget item for a company, store and budget: its sales goal, participation percentage,
 * Dezena number and an edited flag.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class OrcamentoItemOutputDTO
    {
        public int EmpresaId { get; set; }

        public int LojaId { get; set; }

        public int OrcamentoId { get; set; }

        public bool Editado { get; set; }

        public DateTime Data { get; set; }

        public int Dezena { get; set; }

        public decimal MetaVenda { get; set; }

        public decimal PercentualParticipacao { get; set; }
    }
}
