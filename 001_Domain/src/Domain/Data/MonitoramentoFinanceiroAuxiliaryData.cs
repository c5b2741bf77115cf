/*
 * Lists the four period or grouping types for financial monitoring, each a one-letter Id with a
 * label and an icon name, built as a new list on each call.
 */
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    public class MonitoramentoFinanceiroAuxiliaryData
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string Image { get; set; }

        /// <summary>
        /// S here means Semana and Z means Dezena, unlike the commercial monitoring types, where
        /// the same letters stand for other groupings.
        /// </summary>
        public static List<MonitoramentoFinanceiroAuxiliaryData> Tipo()
        {
            return new List<MonitoramentoFinanceiroAuxiliaryData>()
            {
                new MonitoramentoFinanceiroAuxiliaryData { Id = "D", Descricao = "Dia",  Image = "icon-grid-tipo-mf-dia" },
                new MonitoramentoFinanceiroAuxiliaryData { Id = "S", Descricao = "Semana", Image = "icon-grid-tipo-mf-semana" },
                new MonitoramentoFinanceiroAuxiliaryData { Id = "Z", Descricao = "Dezena", Image = "icon-grid-tipo-mf-dezena" },
                new MonitoramentoFinanceiroAuxiliaryData { Id = "L", Descricao = "Lojas + Dia", Image = "icon-grid-tipo-mf-loja-dia" },
            };
        }
    }
}
