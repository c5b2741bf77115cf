/*
 * Describes one receivable row: store, data origin, receivable type, a TEF flag, the card brand, a
 * date with the ETipoData that says which date it is, and decimal amounts from ValorTotal through
 * expected fee, interest, penalty, discount and fee down to ValorRecebido.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos.Controller;

public class FluxoFinanceiroEntradaDTO
{
    public int Id { get; set; }
    public int LojaId { get; set; }
    /// <summary>
    /// The non-nullable strings here have no initializer, so they are null until assigned.
    /// </summary>
    public string NumeroLoja { get; set; }
    public EOrigemDados Origem { get; set; }
    public int TipoRecebivelId { get; set; }
    public string TipoRecebivel { get; set; }
    public bool TipoTef { get; set; }
    public string Bandeira { get; set; }
    public ETipoData TipoData { get; set; }
    public DateTime Data { get; set; }
    public decimal ValorTotal { get; set; }
    public decimal TaxaPrevista { get; set; }
    public decimal ValorTaxaPrevista { get; set; }
    public decimal ValorReceber { get; set; }
    public decimal ValorJuros { get; set; }
    public decimal ValorMulta { get; set; }
    public decimal ValorDesconto { get; set; }
    public decimal ValorTaxa { get; set; }
    public decimal ValorRecebido { get; set; }
}
