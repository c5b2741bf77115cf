/*
 * A per-store row for one receivable type and Bandeira on a date whose kind is given by TipoData,
 * with decimal face value, interest, fine, discount, fee, received amount and expected rate.
 */
using Pelrifen.Domain.Enums;

namespace Sync.Master.DTOs
{
    public class FluxoFinanceiroEntradaDTO
    {
        public int Id_Loja { get; set; }
        public int Id_TipoRecebivel { get; set; }
        public string TipoRecebivel { get; set; }
        public string Bandeira { get; set; }
        /// <summary>
        /// A non-nullable enum, so if it is never set it holds the enum's zero value.
        /// </summary>
        public ETipoData TipoData { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorJuros { get; set; }
        public decimal ValorMulta { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorTaxa { get; set; }
        public decimal ValorRecebido { get; set; }
        public decimal TaxaPrevista { get; set; }
        public decimal ValorTaxaPrevista { get; set; }
    }
}
