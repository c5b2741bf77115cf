/*
 * A flat, mutable row for one financial entry per Id_Loja, with person and history ids and their
 * text, a string document number, a due date and several decimal amounts stored as given.
 */
using Pelrifen.Domain.Enums;

namespace Sync.Master.DTOs
{
    public class DadoFinanceiroOutputDTO
    {
        public int Id_Loja { get; set; }
        /// <summary>
        /// Nullable, so an unset Origem stays null rather than taking the enum's zero value.
        /// </summary>
        public EOrigemDados? Origem { get; set; }
        public int Id_Pessoa { get; set; }
        public string Nome { get; set; }
        public int Id_Historico { get; set; }
        public string Historico { get; set; }
        public string NumeroDocumento { get; set; }
        public DateTime DataVencimento { get; set; }
        public decimal ValorParcela { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorDeducao { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorLiquido { get; set; }
        public string Observacao { get; set; }
    }
}
