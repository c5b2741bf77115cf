/*
 * Dashboard setting whose group ids are kept as text in GrupoId.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos;

public class DashboardConfiguracaoOutputDTO
{
    public int Id { get; set; }
    public string Descricao { get; set; }
    public string? GrupoId { get; set; }

    /// <summary>
    /// Reparsed from GrupoId by Conversion.StringToListIntPv on every read.
    /// </summary>
    public List<int> GrupoIds => Conversion.StringToListIntPv(GrupoId!);
}
