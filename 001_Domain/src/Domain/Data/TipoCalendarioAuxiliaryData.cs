/*
 * Supplies the two calendar type choices, Id 1 for a day and Id 2 for a day of the week, as a new
 * list each time Tipo is called.
 */
#nullable disable
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    public class TipoCalendarioAuxiliaryData
    {
        public int Id { get; set; }
        public string Text { get; set; }

        public static List<TipoCalendarioAuxiliaryData> Tipo() => new List<TipoCalendarioAuxiliaryData> {
            new TipoCalendarioAuxiliaryData{ Id = 1, Text = "Dia" },
            new TipoCalendarioAuxiliaryData{ Id = 2, Text = "Dia da Semana" }
        };
    }
}
