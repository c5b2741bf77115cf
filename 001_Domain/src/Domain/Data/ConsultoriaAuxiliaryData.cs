/*
 * Supplies a fixed list of the two consultancy status options, "A" for active and "I" for
 * inactive, each with a label and an image key.
 */
using System.Collections.Generic;

namespace Pelrifen.Domain.Data;

public class ConsultoriaAuxiliaryData
{
    public string Id { get; set; }
    public string Descricao { get; set; }
    public string Image { get; set; }

    /// <summary>
    /// Each call returns a fresh list, so changes made by one caller are not seen by another.
    /// </summary>
    public static List<ConsultoriaAuxiliaryData> Status()
    {
        var data = new List<ConsultoriaAuxiliaryData>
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
