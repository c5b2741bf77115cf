/*
 * Supplies a fixed list of the two benchmarking status options, "A" for active and "I" for
 * inactive, each with a label and an image key.
 */
using System.Collections.Generic;

namespace Pelrifen.Domain.Data;

public class BenchmarkingAuxiliaryData
{
    public string Id { get; set; }
    public string Descricao { get; set; }
    public string Image { get; set; }

    /// <summary>
    /// Builds a new list on every call, so a caller may change it without affecting other callers.
    /// </summary>
    public static List<BenchmarkingAuxiliaryData> Status()
    {
        var data = new List<BenchmarkingAuxiliaryData>
        {
            new()
            {
                Id = "A",
                Descricao = "Ativo",
                Image = "icon-grid-status-ativo"
            },
            new()
            {
                Id = "I",
                Descricao = "Inativo",
                Image = "icon-grid-status-inativo"
            }
        };
        
        return data;
    }
}
