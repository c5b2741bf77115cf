/*
 * One numbered item of a DashboardAcao, repeating its EmpresaId, LojaId and DashboardAcaoId, with
 * a true/false Resultado and a description.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Entities;

public class DashboardAcaoItem
{
    public int EmpresaId { get; set; }

    public int LojaId { get; set; }

    public int DashboardAcaoId { get; set; }

    public int Item { get; set; }

    public bool Resultado { get; set; }

    public string Descricao { get; set; }

    public virtual DashboardAcao DashboardAcao { get; set; }
}
