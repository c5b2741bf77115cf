/*
 * Supplies the three period choices as a new list on each call to Tipo: Id 1 for previous year, Id
 * 2 for previous period and Id 3 for custom.
 */
#nullable disable
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    public class TipoPeriodoAuxiliaryData
    {
        public int Id { get; set; }
        public string Text { get; set; }

        public static List<TipoPeriodoAuxiliaryData> Tipo() => new List<TipoPeriodoAuxiliaryData> {
            new TipoPeriodoAuxiliaryData{ Id = 1, Text = "Ano Anterior" },
            new TipoPeriodoAuxiliaryData{ Id = 2, Text = "Período Anterior" },
            new TipoPeriodoAuxiliaryData{ Id = 3, Text = "Personalizado" }
        };
    }
}
