using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    /// <summary>
    /// Uses an int Id and a Text label instead of the string Id, Descricao and Image used by the
    /// other lookups.
    /// </summary>
    public class OrigemFiltroAuxiliaryData
    {
        public int Id { get; set; }
        public string Text { get; set; }

        public static List<OrigemFiltroAuxiliaryData> Tipo()
        {
            return new List<OrigemFiltroAuxiliaryData>()
            {
                new OrigemFiltroAuxiliaryData { Id = 1, Text = "Todos" },
                new OrigemFiltroAuxiliaryData { Id = 2, Text = "Master" },
            };
        }
    }
}
