/*
 * Financial types numbered 1 to 14.
 */
namespace Sync.Master.Enums;

public enum ETipoFinanceiro
{
    Dinheiro = 1,
    CartaoCredito = 2,
    CartaoDebito = 3,
    Cheque = 4,
    CreditoRotativo = 5,
    Devolucao = 6,
    Verba = 7,
    OutrasReceitas = 8,
    VendaPrazo = 9,
    Conveniado = 10,
    Contrato = 11,
    Fornecedor = 12,
    Despesa = 13,
    CarteiraDigital = 14,
    /// <summary>
    /// These are aliases equal to Fornecedor (12) and Despesa (13), so ToString on those values may
    /// return either name.
    /// </summary>
    PAGARFORNECEDOR = Fornecedor,
    PAGAROUTRASDESPESAS = Despesa,
}
