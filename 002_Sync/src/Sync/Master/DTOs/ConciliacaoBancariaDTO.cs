/*
 * Holds Banco, Agencia and Conta as strings and a decimal Saldo per Id_Loja, with no validation.
 */
namespace Sync.Master.DTOs
{
    public class ConciliacaoBancariaDTO
    {
        public int Id_Loja { get; set; }
        public string Banco { get; set; }
        public string Agencia { get; set; }
        public string Conta { get; set; }
        public decimal Saldo { get; set; }
    }
}
