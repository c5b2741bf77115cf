/*
 * A mutable row for one advance payment to a supplier, with one decimal Valor instead of separate
 * gross and net amounts.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoFinanceiroPagarAdiantamentoOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Fornecedor { get; set; }
        public string RazaoSocial { get; set; }
        /// <summary>
        /// Typed as int, so it cannot hold a document number that contains letters.
        /// </summary>
        public int NumeroDocumento { get; set; }
        public DateTime DataPagamento { get; set; }
        public int Id_TipoEntrada { get; set; }
        public string Descricao { get; set; }
        public decimal Valor { get; set; }
        public string Observacao { get; set; }
    }
}
