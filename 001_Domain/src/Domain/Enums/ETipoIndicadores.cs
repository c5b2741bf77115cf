/*
 * Numbers the indicator kinds explicitly from 0 to 16, so each value stays fixed even if members
 * are reordered or new ones are added.
 */
namespace Pelrifen.Domain.Enums
{
    public enum ETipoIndicadores
    {
        MargemReserva = 0,
        Perda = 1,
        Quebra = 2,
        Consumo = 3,
        TicketMedio = 4,
        QuantidadeMediaCupom = 5,
        MetroQuadrado = 6,
        Colaboradores = 7,
        CompraVenda = 8,
        MargemContribuicao = 9,
        PercentualCMV = 10,
        FaturamentoMetroQuadrado = 11,
        FaturamentoColaborador = 12,
        MargemBruta = 13,
        MargemBrutaSellout = 14,
        MargemLiquida = 15,
        MargemLiquidaSellout = 16
    }
}
