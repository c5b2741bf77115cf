/*
 * Dashboard configuration whose group ids are kept in one string.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos;

public class DashboardConfiguracaoOutputDTO
{
    public int Id { get; set; }
    public string Descricao { get; set; }
    public string GrupoId { get; set; }

    /// <summary>
    /// Re-parsed from GrupoId on each read and has no setter, so change GrupoId instead.
    /// </summary>
    public List<int> GrupoIds
    {
        get { return Conversion.StringToListIntPv(GrupoId); }
    }
}
