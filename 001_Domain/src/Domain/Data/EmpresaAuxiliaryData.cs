/*
 * Supplies fixed option lists for company records: environment, status, a reduced status set and
 * location type. Each entry pairs a short Id with a label and an image key, and each method builds
 * a new list per call. The same letter means different things across lists: "C" is an environment,
 * a status and a type. An Id is therefore only meaningful together with the list it came from.
 */
using System.Collections.Generic;

namespace Pelrifen.Domain.Data;

public class EmpresaAuxiliaryData
{
    public string Id { get; set; }
    public string Descricao { get; set; }
    public string Image { get; set; }
    
    /// <summary>
    /// Three environments, with Ids "A", "C" and "P", each with its own image key.
    /// </summary>
    public static List<EmpresaAuxiliaryData> Ambiente()
    {
        var data = new List<EmpresaAuxiliaryData>
        {
            new()
            {
                Id = "A",
                Descricao = "Analytics360",
                Image = "icon-grid-ambiente-analytics"
            },
            new()
            {
                Id = "C",
                Descricao = "Pelrifen",
                Image = "icon-grid-ambiente-controller"
            },
            new()
            {
                Id = "P",
                Descricao = "Premium360",
                Image = "icon-grid-ambiente-platform"
            }
        };
        
        return data;
    }

    /// <summary>
    /// Five statuses. "C" and "X" share the label "Cancelado" and the same image, so only the Id
    /// tells them apart, and a search by label in list order meets "C" first.
    /// </summary>
    public static List<EmpresaAuxiliaryData> Status()
    {
        var data = new List<EmpresaAuxiliaryData>
        {
            new()
            {
                Id = "A",
                Descricao = "Ativo",
                Image = "icon-grid-status-ativo"
            },
            new()
            {
                Id = "B",
                Descricao = "Bloqueado",
                Image = "icon-grid-status-bloqueado"
            },
            new()
            {
                Id = "I",
                Descricao = "Inativo",
                Image = "icon-grid-status-inativo"
            },
            new()
            {
                Id = "C",
                Descricao = "Cancelado",
                Image = "icon-grid-status-cancelado"
            },
            new()
            {
                Id = "X",
                Descricao = "Cancelado",
                Image = "icon-grid-status-cancelado"
            }
        };
        
        return data;
    }
    
    /// <summary>
    /// Holds only the "A" and "B" entries of Status, with the same labels and image keys.
    /// </summary>
    public static List<EmpresaAuxiliaryData> StatusLimit()
    {
        var data = new List<EmpresaAuxiliaryData>
        {
            new()
            {
                Id = "A",
                Descricao = "Ativo",
                Image = "icon-grid-status-ativo"
            },
            new()
            {
                Id = "B",
                Descricao = "Bloqueado",
                Image = "icon-grid-status-bloqueado"
            }
        };
        
        return data;
    }

    /// <summary>
    /// Six types. Only "X" has its own image; the other five, including "K" (Link), all share
    /// "icon-grid-tipo-loja".
    /// </summary>
    public static List<EmpresaAuxiliaryData> Tipo()
    {
        var data = new List<EmpresaAuxiliaryData>
        {
            new()
            {
                Id = "X",
                Descricao = "C.D.",
                Image = "icon-grid-tipo-cd"
            },
            new()
            {
                Id = "L",
                Descricao = "Loja",
                Image = "icon-grid-tipo-loja"
            },
            new()
            {
                Id = "C",
                Descricao = "Loja (Case)",
                Image = "icon-grid-tipo-loja"
            },
            new()
            {
                Id = "D",
                Descricao = "Loja (Demonstração)",
                Image = "icon-grid-tipo-loja"
            },
            new()
            {
                Id = "E",
                Descricao = "Loja (Degustação)",
                Image = "icon-grid-tipo-loja"
            },
            new()
            {
                Id = "K",
                Descricao = "Link",
                Image = "icon-grid-tipo-loja"
            }
        };
        
        return data;
    }
}
