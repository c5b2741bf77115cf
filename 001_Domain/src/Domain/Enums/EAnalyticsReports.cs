/*
 * Names the eight analytics dashboards, which take the default values 0 through 7 in order.
 */
namespace Pelrifen.Domain.Enums
{
    public enum EAnalyticsReports
    {
        DashboardLoja,
        DashboardMercadologico,
        DashboardProduto,
        DashboardCompra,
        DashboardEstoque,
        DashboardFornecedor,
        DashboardEstoquePerda,
        DashboardOferta
    }
}
