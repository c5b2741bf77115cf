/*
 * One line of management data entry for a store. It has the same fields as the financial line, but
 * uses DataEmissao in place of the due date and has no ValorDeducao.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

public class DadoGerencialOutputDTO
{
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public string NumeroLoja { get; set; }
    public int EntradaDadoId { get; set; }
    public int Item { get; set; }
    public string Entrada { get; set; }
    public int? PlanoContaId { get; set; }
    public string PlanoConta { get; set; }
    /// <summary>
    /// Nullable, so a line with no known origin carries null instead of a default enum member.
    /// </summary>
    public EOrigemDados? Origem { get; set; }
    public int? PessoaId { get; set; }
    public string Nome { get; set; }
    public int? HistoricoId { get; set; }
    public string Descricao { get; set; }
    public string NumeroDocumento { get; set; }
    public DateTime DataEmissao { get; set; }
    public decimal ValorParcela { get; set; }
    public decimal ValorAbatimento { get; set; }
    public decimal ValorAcrescimo { get; set; }
    /// <summary>
    /// Stored as given; nothing here computes it from the other values.
    /// </summary>
    public decimal ValorLiquido { get; set; }
    public string Observacao { get; set; }
}
