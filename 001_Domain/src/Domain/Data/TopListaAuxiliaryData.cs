/*
 * Offers the list sizes 10 and 20, using the size itself as the Id, so each Id equals the number
 * in its label.
 */
#nullable disable
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    public class TopListaAuxiliaryData
    {
        public int Id { get; set; }
        public string Text { get; set; }

        public static List<TopListaAuxiliaryData> Top() => new List<TopListaAuxiliaryData> {
            new TopListaAuxiliaryData{ Id = 10, Text = "Top 10" },
            new TopListaAuxiliaryData{ Id = 20, Text = "Top 20" }
        };
    }
}
