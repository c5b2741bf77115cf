/*
 * Numbers information kinds from 1, so Resultado is 22 and 0 names no member. The aliases at the
 * end reuse earlier values, so ResultadoPrevisto equals Resultado.
 */
namespace Pelrifen.Domain.Enums
{
    public enum ETipoInformacao
    {
        Venda = 1,
        Contribuicao,
        Compra,
        Despesa,
        DespesasRecebiveis,
        FornecedoresRecebiveis,
        CMV,
        MargemContribuicao,
        Perda,
        Quebra,
        Consumo,
        VariacaoEstoque,
        TendenciaVenda,
        TicketMedio,
        QuantidadeMediaCupom,
        MargemReserva,
        MetroQuadrado,
        LimiteCompra,
        PrazoMedio,
        Estoque,
        NCG,
        Resultado,
        // Other spellings the UI uses.
        Contribuição = Contribuicao,
        QuantidadeCupom = QuantidadeMediaCupom,
        ResultadoPrevisto = Resultado
    }
}
