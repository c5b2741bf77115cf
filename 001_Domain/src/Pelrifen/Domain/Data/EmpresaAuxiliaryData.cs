/*
 * Supplies fixed lookup lists for companies: environment, status and type, each entry pairing a
 * one-letter code with a label and an icon name. Codes have meaning only within their own list,
 * since "C" stands for a different value in each of the three lists, and "X" means C.D. in Tipo
 * but a cancelled status in Status.
 */
namespace Pelrifen.Domain.Data;

/// <summary>
/// Dados mockados para tipos e status de Empresa
/// </summary>
public class EmpresaAuxiliaryData
{
    public string Id { get; set; }
    public string Descricao { get; set; }
    public string Image { get; set; }

    /// <summary>
    /// Three environments, coded A, C and P, each with its own icon.
    /// </summary>
    public static List<EmpresaAuxiliaryData> Ambiente()
    {
        return new List<EmpresaAuxiliaryData>
        {
            new EmpresaAuxiliaryData { Id = "A", Descricao = "Analytics360", Image = "icon-grid-ambiente-analytics" },
            new EmpresaAuxiliaryData { Id = "C", Descricao = "Pelrifen", Image = "icon-grid-ambiente-controller" },
            new EmpresaAuxiliaryData { Id = "P", Descricao = "Premium360", Image = "icon-grid-ambiente-platform" }
        };
    }

    /// <summary>
    /// Both C and X map to Cancelado with the same icon, so turning a label or icon back into a
    /// code is ambiguous, while a search by code still finds exactly one entry.
    /// </summary>
    public static List<EmpresaAuxiliaryData> Status()
    {
        return new List<EmpresaAuxiliaryData>
        {
            new EmpresaAuxiliaryData { Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo" },
            new EmpresaAuxiliaryData { Id = "B", Descricao = "Bloqueado", Image = "icon-grid-status-bloqueado" },
            new EmpresaAuxiliaryData { Id = "I", Descricao = "Inativo", Image = "icon-grid-status-inativo" },
            new EmpresaAuxiliaryData { Id = "C", Descricao = "Cancelado", Image = "icon-grid-status-cancelado" },
            new EmpresaAuxiliaryData { Id = "X", Descricao = "Cancelado", Image = "icon-grid-status-cancelado" }
        };
    }

    /// <summary>
    /// Holds only the first two entries of Status, Ativo and Bloqueado, leaving out the inactive
    /// and cancelled codes.
    /// </summary>
    public static List<EmpresaAuxiliaryData> StatusLimit()
    {
        return new List<EmpresaAuxiliaryData>
        {
            new EmpresaAuxiliaryData { Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo" },
            new EmpresaAuxiliaryData { Id = "B", Descricao = "Bloqueado", Image = "icon-grid-status-bloqueado" }
        };
    }

    /// <summary>
    /// Five of the six types share the loja icon, so only C.D. has a distinct image and the type
    /// must be told apart by code or label.
    /// </summary>
    public static List<EmpresaAuxiliaryData> Tipo()
    {
        return new List<EmpresaAuxiliaryData>
        {
            new EmpresaAuxiliaryData { Id = "X", Descricao = "C.D.", Image = "icon-grid-tipo-cd" },
            new EmpresaAuxiliaryData { Id = "L", Descricao = "Loja", Image = "icon-grid-tipo-loja" },
            new EmpresaAuxiliaryData { Id = "C", Descricao = "Loja (Case)", Image = "icon-grid-tipo-loja" },
            new EmpresaAuxiliaryData { Id = "D", Descricao = "Loja (Demonstração)", Image = "icon-grid-tipo-loja" },
            new EmpresaAuxiliaryData { Id = "E", Descricao = "Loja (Degustação)", Image = "icon-grid-tipo-loja" },
            new EmpresaAuxiliaryData { Id = "K", Descricao = "Link", Image = "icon-grid-tipo-loja" }
        };
    }
}
