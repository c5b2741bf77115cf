/*
 * Describes one payable row: store, data origin, person and name, payment type and type id,
 * description, optional document and installment numbers, a date with its ETipoData kind, the
 * installment amount, abatement and addition, the net value and a note.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos.Controller;

public class FluxoFinanceiroSaidaDTO
{
    public int Id { get; set; }
    public int LojaId { get; set; }
    public string NumeroLoja { get; set; }
    public EOrigemDados Origem { get; set; }
    public int PessoaId { get; set; }
    public string Nome { get; set; }
    public ETipoPagamento TipoPagamento { get; set; }
    public int TipoId { get; set; }
    public string Descricao { get; set; }
    /// <summary>
    /// Both numbers are nullable, so rows without a document or installment carry null rather than
    /// zero.
    /// </summary>
    public int? NumeroDocumento { get; set; }
    public int? NumeroParcela { get; set; }
    public ETipoData TipoData { get; set; }
    public DateTime Data { get; set; }
    public decimal ValorParcela { get; set; }
    public decimal ValorAbatimento { get; set; }
    public decimal ValorAcrescimo { get; set; }
    /// <summary>
    /// This is stored as given. It is not calculated from ValorParcela, ValorAbatimento and
    /// ValorAcrescimo.
    /// </summary>
    public decimal ValorLiquido { get; set; }
    public string Observacao { get; set; }

}
