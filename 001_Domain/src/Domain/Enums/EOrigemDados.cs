/*
 * Numbers the data sources explicitly from 0 to 19, then adds other names that reuse those
 * numbers. Each alias therefore converts to the same integer as its target, for example Importação
 * to Excel (0).
 */
namespace Pelrifen.Domain.Enums
{
    public enum EOrigemDados
    {
        Excel = 0,
        VendaPDV = 1,
        VendaAtacarejo = 2,
        NotaEntrada = 3,
        NotaSaída = 4,
        PagarFornecedor = 5,
        PagarAdiantamento = 6,
        EstoquePerda = 7,
        EstoqueQuebra = 8,
        EstoqueConsumo = 9,
        ReceberOutrasReceitas = 10,
        ReceberCaixa = 11,
        ReceberVerba = 12,
        ReceberCheque = 13,
        ReceberContrato = 14,
        ReceberConveniado = 15,
        ReceberCreditoRotativo = 16,
        ReceberDevolucao = 17,
        ReceberVendaPrazo = 18,
        VendaValorSellOut = 19,
        // Spellings the Sync's EntradaDadoAppService uses.
        Venda = VendaPDV,
        NotaSaida = NotaSaída,
        PagamentoFornecedor = PagarFornecedor,
        AdiantamentoFornecedor = PagarAdiantamento,
        Perda = EstoquePerda,
        Quebra = EstoqueQuebra,
        Consumo = EstoqueConsumo,
        OutraReceita = ReceberOutrasReceitas,
        /// <summary>
        /// Taxa shares 11 with ReceberCaixa and RecebimentoCaixa, so the three cannot be told apart
        /// once converted. Calling ToString on 11 may return any of their names.
        /// </summary>
        Taxa = ReceberCaixa,
        RecebimentoCaixa = ReceberCaixa,
        Verba = ReceberVerba,
        RecebimentoCheque = ReceberCheque,
        Contrato = ReceberContrato,
        Conveniado = ReceberConveniado,
        CreditoRotativo = ReceberCreditoRotativo,
        Devolucao = ReceberDevolucao,
        VendaPrazo = ReceberVendaPrazo,
        ValorSellOut = VendaValorSellOut,
        // Spelling the UI's xlsx import uses.
        Importação = Excel
    }
}
