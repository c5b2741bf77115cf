/*
 * Budget export request: stores, the period, whether existing data is removed first (true by
 * default) and a data source label.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class OrcamentoExportarDTO
    {
        public List<int> LojasId { get; set; } = new();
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

        public bool ExcluirDadoExistente { get; set; } = true;

        public string FonteDeDados { get; set; } = "LORDETRA Pelrifen";

        public OrcamentoExportarDTO()
        {
            periodo = PeriodoPadrao();
        }

        /// <summary>
        /// Same default as the calculation request: day 26 or later selects the first day of the
        /// next month.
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
