/*
 * Holds one financial entry line of an EntradaDado, with its amount split into parcela, abatement,
 * deduction and surcharge. Setters normalise input: null ids become 0, blank names and
 * descriptions become a placeholder, and a blank document number becomes null. The amount setters
 * read the other amounts, so ValorParcela and ValorAcrescimo must be assigned before
 * ValorAbatimento and ValorDeducao. ValorLiquido is derived from the four amounts on every read.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities;

public class DadoFinanceiro
{
 public int EmpresaId { get; set; }

 public int LojaId { get; set; }

 public int EntradaDadoId { get; set; }

 public int Item { get; set; }

 [Display(Name = "Plano de Conta")]
 public int? PlanoContaId { get; set; }

 [Display(Name = "Origem")]
 public int? Origem { get; set; }

 /// <summary>
 /// Assigning null stores 0, so after any assignment PessoaId reads a number; the field is null
 /// only until it is first set. HistoricoId behaves the same.
 /// </summary>
 private int? pessoaId;
 [Display(Name = "Client/Fornec. ID")]
 public int? PessoaId
 {
  get => pessoaId;
  set => pessoaId = value == null ? 0 : value;
 }

 private string nome;
 [Display(Name = "Client/Fornec.")]
 [StringLength(255, ErrorMessage = "O Nome do {0} deve ter no mínimo {2} caracteres.", MinimumLength = 1)]
 public string Nome
 {
  get => nome;
  // Null or empty names become the placeholder text, which keeps the 1-character StringLength
  // minimum satisfied; Descricao does the same.
  set => nome = string.IsNullOrEmpty(value) ? "NÃO INFORMADO" : value;
 }

 private int? historicoId;
 [Display(Name = "Histórico ID")]
 public int? HistoricoId
 {
  get => historicoId;
  set => historicoId = value == null ? 0 : value;
 }

 private string descricao;
 [Display(Name = "Histórico")]
 [StringLength(255, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 1)]
 public string Descricao
 {
  get => descricao;
  set => descricao = string.IsNullOrEmpty(value) ? "NÃO INFORMADO" : value;
 }

 private string numeroDocumento;
 [Display(Name = "Número do Documento")]
 [StringLength(100, ErrorMessage = "O {0} deve ter no máximo {1} caracteres.")]
 public string NumeroDocumento
 {
  get => numeroDocumento;
  set => numeroDocumento = string.IsNullOrEmpty(value) ? null : value;
 }

 [Display(Name = "Data de Venc./Pagto.")]
 [Required(ErrorMessage = "Informe a {0}.")]
 public DateTime DataVencimento { get; set; }

 private decimal valorParcela;
 [Display(Name = "Valor Parcela")]
 [Range(int.MinValue, int.MaxValue, ErrorMessage = "Informe o Valor da Parcela.")]
 public decimal ValorParcela
 {
  get => valorParcela;
  // Zero, or an amount that would leave a net value of exactly zero, zeroes all four amounts. For
  // example, with Abatimento 10, Deducao 5 and Acrescimo 3, setting 12 gives 12 + 3 - 15 = 0, so
  // everything becomes 0.
  set => valorParcela = value == 0 || value == (ValorAbatimento + ValorDeducao - ValorAcrescimo) ? ZerarValorParcela() : value;
 }

 private decimal valorAbatimento;
 [Display(Name = "Valor Abatimento")]
 public decimal ValorAbatimento
 {
  get => valorAbatimento;
  // Stored as 0 when abatement plus deduction would exceed parcela plus surcharge. For example,
  // with Parcela 100 and Deducao 30, 80 gives 110 > 100 and becomes 0, while 70 is kept. Deducao
  // uses the mirror rule.
  set => valorAbatimento = value + ValorDeducao > ValorParcela + ValorAcrescimo ? 0 : value;
 }

 private decimal valorDeducao;
 [Display(Name = "Valor Dedução")]
 public decimal ValorDeducao
 {
  get => valorDeducao;
  set => valorDeducao = value + ValorAbatimento > ValorParcela + ValorAcrescimo ? 0 : value;
 }

 private decimal valorAcrescimo;
 [Display(Name = "Valor Acrescimo")]
 public decimal ValorAcrescimo
 {
  get => valorAcrescimo;
  set => valorAcrescimo = value;
 }

 private decimal valorLiquido;
 [Display(Name = "Valor Líquido")]
 public decimal ValorLiquido
 {
  // Always recomputed from the four amounts, e.g. 100 + 10 - (20 + 5) = 85.
  get => ValorParcela + ValorAcrescimo - (ValorAbatimento + ValorDeducao);
  set => valorLiquido = value;
 }

 [Display(Name = "Observação")]
 [StringLength(500, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
 public string Observacao { get; set; }

 /// <summary>
 /// Called from the ValorParcela setter before its field changes. Each reset goes through the
 /// setters, which store 0 in either branch.
 /// </summary>
 private decimal ZerarValorParcela()
 {
  ValorAbatimento = 0;
  ValorDeducao = 0;
  ValorAcrescimo = 0;
  return 0;
 }

 public virtual PlanoConta PlanoConta { get; set; }
 public virtual EntradaDado EntradaDado { get; set; }

 [Display(Name = "Entrada")]
 [StringLength(1, ErrorMessage = "A {0} deve ter no mínimo {2} caracteres.", MinimumLength = 1)]
 public string Entrada { get; set; } = "D";
}
