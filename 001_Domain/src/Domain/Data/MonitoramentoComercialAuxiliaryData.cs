/*
 * Lists the seven breakdown types for commercial monitoring, each a one-letter Id with a label and
 * an icon name, built as a new list on each call.
 */
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    public class MonitoramentoComercialAuxiliaryData
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string Image { get; set; }

        /// <summary>
        /// The Ids are not in letter order and are not always initials of their labels: Z is Loja +
        /// Mercadológico and Y is Mercadológico + Dias. M and Y share one icon, so the Id or the
        /// label must be used to tell them apart.
        /// </summary>
        public static List<MonitoramentoComercialAuxiliaryData> Tipo()
        {
            return new List<MonitoramentoComercialAuxiliaryData>()
            {
                new MonitoramentoComercialAuxiliaryData { Id = "D", Descricao = "Dia",  Image = "icon-grid-tipo-mc-dia" },
                new MonitoramentoComercialAuxiliaryData { Id = "L", Descricao = "Loja", Image = "icon-grid-tipo-mc-loja" },
                new MonitoramentoComercialAuxiliaryData { Id = "S", Descricao = "Loja + Dia", Image = "icon-grid-tipo-mc-loja-dia" },
                new MonitoramentoComercialAuxiliaryData { Id = "Z", Descricao = "Loja + Mercadológico", Image = "icon-grid-tipo-mc-loja-mercadologico" },
                new MonitoramentoComercialAuxiliaryData { Id = "M", Descricao = "Mercadológico", Image = "icon-grid-tipo-mc-mercadologico" },
                new MonitoramentoComercialAuxiliaryData { Id = "Y", Descricao = "Mercadológico + Dias", Image = "icon-grid-tipo-mc-mercadologico" },
                new MonitoramentoComercialAuxiliaryData { Id = "C", Descricao = "Comprador + Mercadológico", Image = "icon-grid-tipo-mc-comprador" },
            };
        }
    }
}
