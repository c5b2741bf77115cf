/*
 * Groups stock-loss dashboard data: a store ranking, reason lists for MotivoPerda, MotivoQuebra
 * and MotivoConsumo, and item rows. Each list starts empty.
 */
namespace Pelrifen.Domain.Dtos.Analytics;

public class DashboardEstoquePerdaDTO
{
    public List<ListaEstoquePerdaMotivoDTO> RankingLoja { get; set; } = [];
    public List<ListaEstoquePerdaMotivoDTO> MotivoPerda { get; set; } = [];
    public List<ListaEstoquePerdaMotivoDTO> MotivoQuebra { get; set; } = [];
    public List<ListaEstoquePerdaMotivoDTO> MotivoConsumo { get; set; } = [];
    public List<ListaEstoquePerdaItemDTO> Itens { get; set; } = [];
}
