/*
 * Budget calculation request: selected stores and Mercadologicos, the period, which loss, breakage
 * and consumption figures to compute, and how many months to average. The constructor sets Periodo
 * from the current date. The Range attributes are checked only when data annotation validation
 * runs.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class OrcamentoCalcularDTO
    {
        public List<int> LojasId { get; set; } = new();
        public List<int> MercadologicosId { get; set; } = new();
        private DateTime periodo;
        public DateTime Periodo
        {
            get
            {
                return periodo;
            }
            set
            {
                periodo = value;
            }
        }

        public bool CalcularPerda { get; set; } = true;
        public bool CalcularQuebra { get; set; } = true;
        public bool CalcularConsumo { get; set; } = true;
        public bool ParticipacaoVendaAnual { get; set; } = true;

        /// <summary>
        /// Range puts the minimum into {1}, so a value below 2 fails with a message stating 2
        /// months.
        /// </summary>
        [Display(Name = "Média (perda, quebra, consumo, margem s/ venda e cmv)")]
        [Range(2, int.MaxValue, ErrorMessage = "Informe média mínima de {1} meses.")]
        public int MediaComercial { get; set; } = 3;

        [Display(Name = "Média (previsão de recebimentos e prazos médios)")]
        [Range(1, int.MaxValue, ErrorMessage = "Informe média mínima de {1} meses.")]
        public int MediaFinanceiro { get; set; } = 2;

        public string FonteDeDados { get; set; } = "LORDETRA Master";

        public OrcamentoCalcularDTO()
        {
            periodo = PeriodoPadrao();
        }

        /// <summary>
        /// After day 25 the default is the first day of the next month; otherwise it is the first
        /// day of the current month. AddMonths moves December into January of the next year.
        /// </summary>
        private DateTime PeriodoPadrao()
        {
            if (DateTime.Now.Day > 25)
                return new DateTime(DateTime.Now.AddMonths(1).Year, DateTime.Now.AddMonths(1).Month, 1);
            else
                return new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        }
    }
}
