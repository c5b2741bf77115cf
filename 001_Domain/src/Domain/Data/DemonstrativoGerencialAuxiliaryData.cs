/*
 * Supplies the management statement type options, individual ("I") and consolidated ("C"), each
 * with a label and an image key whose name contains "dg".
 */
using System.Collections.Generic;

namespace Pelrifen.Domain.Data;

public class DemonstrativoGerencialAuxiliaryData
{
    public string Id { get; set; }
    public string Descricao { get; set; }
    public string Image { get; set; }

    /// <summary>
    /// Returns a new list of the two single types on every call.
    /// </summary>
    public static List<DemonstrativoGerencialAuxiliaryData> Tipo()
    {
        var data = new List<DemonstrativoGerencialAuxiliaryData>
        {
            new()
            {
                Id = "I",
                Descricao = "Individual",
                Image = "icon-grid-tipo-dg-individual"
            },
            new()
            {
                Id = "C",
                Descricao = "Consolidado",
                Image = "icon-grid-tipo-dg-consolidado"
            }
        };
        
        return data;
    }
    /// <summary>
    /// Adds a third "Ambos" entry whose Id "I,C" is the two single Ids joined by a comma, with its
    /// own image key; the first two entries match Tipo.
    /// </summary>
    public static List<DemonstrativoGerencialAuxiliaryData> TipoAll()
    {
        var data = new List<DemonstrativoGerencialAuxiliaryData>
        {
            new()
            {
                Id = "I",
                Descricao = "Individual",
                Image = "icon-grid-tipo-dg-individual"
            },
            new()
            {
                Id = "C",
                Descricao = "Consolidado",
                Image = "icon-grid-tipo-dg-consolidado"
            },
            new()
            {
                Id = "I,C",
                Descricao = "Ambos",
                Image = "icon-grid-tipo-dg-ambos"
            }
        };
        
        return data;
    }
}
