/*
 * Supplies the display level choices as a new list on each call to Tipo. Id 0 stands for product
 * and Ids 1 to 5 for the numbered mercadológico levels, so each Id equals the level number in its
 * Text.
 */
#nullable disable
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    public class TipoExibicaoAuxiliaryData
    {
        public int Id { get; set; }
        public string Text { get; set; }

        public static List<TipoExibicaoAuxiliaryData> Tipo() => new List<TipoExibicaoAuxiliaryData> {
            new TipoExibicaoAuxiliaryData{ Id = 0, Text = "Produto" },
            new TipoExibicaoAuxiliaryData{ Id = 1, Text = "Mercadológico 1" },
            new TipoExibicaoAuxiliaryData{ Id = 2, Text = "Mercadológico 2" },
            new TipoExibicaoAuxiliaryData{ Id = 3, Text = "Mercadológico 3" },
            new TipoExibicaoAuxiliaryData{ Id = 4, Text = "Mercadológico 4" },
            new TipoExibicaoAuxiliaryData{ Id = 5, Text = "Mercadológico 5" }
        };
    }
}
