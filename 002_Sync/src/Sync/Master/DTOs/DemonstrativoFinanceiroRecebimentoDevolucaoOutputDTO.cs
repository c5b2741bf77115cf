/*
 * A per-store row that links a supplier to an int NumeroNota, with a due date, four decimal
 * amounts and Observacao.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoFinanceiroRecebimentoDevolucaoOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Fornecedor { get; set; }
        public string RazaoSocial { get; set; }
        /// <summary>
        /// An int, so the note number must fit Int32 and cannot keep leading zeros.
        /// </summary>
        public int NumeroNota { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorLiquido { get; set; }
        public string Observacao { get; set; }
    }
}
