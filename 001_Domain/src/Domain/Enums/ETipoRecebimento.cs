namespace Pelrifen.Domain.Enums;

public enum ETipoRecebimento
{
    /// <summary>
    /// Values are explicit because they are stored as numbers; 12 and 13 are not used, so new
    /// members must not renumber existing ones.
    /// </summary>
    Pix = 0, //Pix
    Dinheiro = 1, //Dinheiro
    CartaoCredito = 2, //Cartão Crédito
    CartaoDebito = 3, //Cartão Débito
    Cheque = 4, //Cheque
    CreditoRotativo = 5, //Crédito Rotativo
    Devolucao = 6, //Devolução
    Verba = 7, //Verba
    OutrasReceitas = 8, //Outras Receitas
    VendaPrazo = 9, //Venda Prazo
    Conveniado = 10, //Conveniado
    Contrato = 11, //Contrato
    CarteiraDigital = 14, //Carteira Digital
}
