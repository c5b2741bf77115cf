/*
 * Supplies fixed option lists for data entries: layout (management or financial), status (open or
 * closed) and entry origin (typed, imported or spreadsheet). The layout and status lists each come
 * in a plain version and an "All" version. The "All" version appends an "Ambos" entry whose Id
 * joins the two single Ids with a comma. Each call builds a new list.
 */
using System.Collections.Generic;

namespace Pelrifen.Domain.Data;

public class EntradaDadoAuxiliaryData
{
    public string Id { get; set; }
    public string Descricao { get; set; }
    public string Image { get; set; }
    
    /// <summary>
    /// Two layouts. "F" here means financial, while in Status it means closed, so an Id is read
    /// against its own list.
    /// </summary>
    public static List<EntradaDadoAuxiliaryData> Layout()
    {
        var data = new List<EntradaDadoAuxiliaryData>
        {
            new()
            {
                Id = "E",
                Descricao = "Gerencial",
                Image = "icon-grid-layout-gerencial"
            },
            new()
            {
                Id = "F",
                Descricao = "Financeiro",
                Image = "icon-grid-layout-financeiro"
            }
        };
        
        return data;
    }
    
    /// <summary>
    /// Holds the same two entries as Layout plus "E,F", labelled "Ambos", with the image key
    /// "icon-grid-layout-ambos".
    /// </summary>
    public static List<EntradaDadoAuxiliaryData> LayoutAll()
    {
        var data = new List<EntradaDadoAuxiliaryData>
        {
            new()
            {
                Id = "E",
                Descricao = "Gerencial",
                Image = "icon-grid-layout-gerencial"
            },
            new()
            {
                Id = "F",
                Descricao = "Financeiro",
                Image = "icon-grid-layout-financeiro"
            },
            new()
            {
                Id = "E,F",
                Descricao = "Ambos",
                Image = "icon-grid-layout-ambos"
            }
        };
        
        return data;
    }
    
    /// <summary>
    /// Two statuses, "A" open and "F" closed, each with its own image key.
    /// </summary>
    public static List<EntradaDadoAuxiliaryData> Status()
    {
        var data = new List<EntradaDadoAuxiliaryData>
        {
            new()
            {
                Id = "A",
                Descricao = "Aberto",
                Image = "icon-grid-status-aberto"
            },
            new()
            {
                Id = "F",
                Descricao = "Fechado",
                Image = "icon-grid-status-fechado"
            }
        };
        
        return data;
    }
    
    public static List<EntradaDadoAuxiliaryData> StatusAll()
    {
        var data = new List<EntradaDadoAuxiliaryData>
        {
            new()
            {
                Id = "A",
                Descricao = "Aberto",
                Image = "icon-grid-status-aberto"
            },
            new()
            {
                Id = "F",
                Descricao = "Fechado",
                Image = "icon-grid-status-fechado"
            },
            new()
            {
                Id = "A,F",
                Descricao = "Ambos",
                Image = "icon-grid-status-todos"
            }
        };
        
        return data;
    }
    
    /// <summary>
    /// Three entry origins with Ids "D", "I" and "P"; this list has no combined option.
    /// </summary>
    public static List<EntradaDadoAuxiliaryData> Entrada()
    {
        var data = new List<EntradaDadoAuxiliaryData>
        {
            new()
            {
                Id = "D",
                Descricao = "Digitado",
                Image = "icon-grid-entrada-digitacao"
            },
            new()
            {
                Id = "I",
                Descricao = "Importado",
                Image = "icon-grid-entrada-importacao"
            },
            new()
            {
                Id = "P",
                Descricao = "Planilha",
                Image = "icon-grid-entrada-planilha"
            }
        };
        
        return data;
    }
}
