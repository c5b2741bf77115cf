/*
 * Holds the balance of one bank account for one store, with the account identified by the bank,
 * agency and account strings.
 */
namespace Pelrifen.Domain.Dtos.Controller;

public class FluxoFinanceiroSaldoDTO
{
    public int Id { get; set; }
    public int LojaId { get; set; }
    public string NumeroLoja { get; set; }
    public string Banco { get; set; }
    public string Agencia { get; set; }
    public string Conta { get; set; }
    public decimal Saldo { get; set; }
}
