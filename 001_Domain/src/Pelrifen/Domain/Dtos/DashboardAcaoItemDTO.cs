/*
 * Pairs a Resultado string with a Descricao; it has no logic.
 */
namespace Pelrifen.Domain.Dtos;

public class DashboardAcaoItemDTO
{
    public string Resultado { get; set; }
    public string Descricao { get; set; }
}
