/*
 * Holds the filters for a purchase-limit export: store and Mercadologico id lists, a date range,
 * whether limits are per store, a source label, and whether to compute the previous month's
 * balance.
 */
using System;
using System.Collections.Generic;

namespace Pelrifen.Domain.Dtos
{
    public class LimiteCompraExportarDTO
    {
        /// <summary>
        /// Both id lists start empty rather than null, so callers can add to or enumerate them
        /// directly.
        /// </summary>
        public List<int> LojasId { get; set; } = new List<int>();
        public List<int> MercadologicosId { get; set; } = new List<int>();
        private DateTime dataInicial;
        private DateTime dataFinal;
        public DateTime DataInicial 
        {
            get
            {
                return dataInicial;
            }
            set
            {
                dataInicial = value;
            }
        }
        public DateTime DataFinal
        {
            get
            {   
                return dataFinal;
            }
            set
            {
                dataFinal = value;
            }
        }
        public bool LimitePorLoja { get; set; } = true;

        public string FonteDeDados { get; set; } = "LORDETRA Pelrifen";

        private DateTime PeriodoPadrao()
        {
            var result = DateTime.Now;

            return result;
        }

        // Construtor
        public LimiteCompraExportarDTO()
        {
            // Both dates start at the local clock time when the object is built, time of day
            // included, until the caller sets them.
            dataInicial = PeriodoPadrao();
            dataFinal = PeriodoPadrao();
        }

        /// <summary>
        /// CalcularSaldoMesAnterior stays false unless the caller sets it.
        /// </summary>
        public bool CalcularSaldoMesAnterior { get; set; }
    }
}
