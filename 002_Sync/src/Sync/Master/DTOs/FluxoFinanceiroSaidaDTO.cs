/*
 * A per-store row for one outgoing payment to a supplier, typed by ETipoPagamento and dated by
 * Data, whose kind TipoData gives, with decimal installment, abatement, surcharge and net amounts.
 */
using Pelrifen.Domain.Enums;

namespace Sync.Master.DTOs
{
    public class FluxoFinanceiroSaidaDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Fornecedor { get; set; }
        public string RazaoSocial { get; set; }
        public ETipoPagamento TipoPagamento { get; set; }
        public int Id_TipoEntrada { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Both are nullable, so a missing document or installment number stays null and is kept
        /// distinct from 0.
        /// </summary>
        public int? NumeroDocumento { get; set; }
        public int? NumeroParcela { get; set; }
        public ETipoData TipoData { get; set; }
        public DateTime Data { get; set; }
        public decimal ValorParcela { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorLiquido { get; set; }
        public string Observacao { get; set; }
    }
}
