/*
 * Pairs a result string with its description for one action item.
 */
namespace Pelrifen.Domain.Dtos;

public class DashboardAcaoItemDTO
{
    public string Resultado { get; set; }
    public string Descricao { get; set; }
}
