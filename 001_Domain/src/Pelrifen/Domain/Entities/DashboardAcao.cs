/*
 * An action record for an Empresa and LojaId, owned by a Usuario. It holds free-text actions of up
 * to 8000 characters, a short note, stores and period given as strings, and its result items.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities;

public class DashboardAcao
{
    /// <summary>
    /// The item collection starts empty, so a new record can take items without a null check.
    /// </summary>
    public DashboardAcao()
    {
        DashboardAcaoItens = new HashSet<DashboardAcaoItem>();
    }

    public int EmpresaId { get; set; }

    public int LojaId { get; set; }

    public int Id { get; set; }

    public string Lojas { get; set; }

    public string Periodo { get; set; }

    public int UsuarioId { get; set; }

    [Display(Name = "Ações")]
    [StringLength(8000, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
    public string Acoes { get; set; }

    [Display(Name = "Observação")]
    [StringLength(100, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
    public string Observacao { get; set; }

    public virtual Empresa Empresa { get; set; }
    public virtual Usuario Usuario { get; set; }
    public virtual ICollection<DashboardAcaoItem> DashboardAcaoItens { get; set; }
}
