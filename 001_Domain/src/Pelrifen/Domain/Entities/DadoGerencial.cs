/*
 * Same shape as the financial entry line, but with an emission date and only abatement and
 * surcharge around the parcela. Setters normalise blanks and nulls. The amount setters compare the
 * new value with the parcela and the amount already held, so ValorParcela should be assigned
 * first. ValorLiquido is derived on every read.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities;

public class DadoGerencial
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
 /// Assigning null stores 0; HistoricoId follows the same rule.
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

 [Display(Name = "Data de Emissão")]
 [Required(ErrorMessage = "Informe a {0}.")]
 public DateTime DataEmissao { get; set; }

 private decimal valorParcela;
 [Display(Name = "Valor Parcela")]
 [Range(int.MinValue, int.MaxValue, ErrorMessage = "Informe o Valor da Parcela.")]
 public decimal ValorParcela
 {
  get => valorParcela;
  // Zero, or a parcela equal to abatement minus surcharge (net zero), resets both amounts. For
  // example, with Abatimento 15 and Acrescimo 5, setting 10 gives 10 + 5 - 15 = 0, so all become
  // 0.
  set => valorParcela = value == 0 || value == (ValorAbatimento - ValorAcrescimo) ? ZerarValorParcela() : value;
 }

 private decimal valorAbatimento;
 [Display(Name = "Valor Abatimento")]
 public decimal ValorAbatimento
 {
  get => valorAbatimento;
  // The new value is compared with parcela plus the abatement currently stored. For example, with
  // Parcela 100 and none stored, 120 becomes 0 and 80 is kept.
  set => valorAbatimento = value > ValorParcela + ValorAbatimento ? 0 : value;
 }

 private decimal valorAcrescimo;
 [Display(Name = "Valor Acrescimo")]
 public decimal ValorAcrescimo
 {
  get => valorAcrescimo;
  // Same test against parcela plus the current surcharge, so while the parcela is still 0, any
  // positive surcharge is stored as 0.
  set => valorAcrescimo = value > ValorParcela + ValorAcrescimo ? 0 : value;
 }

 private decimal valorLiquido;
 [Display(Name = "Valor Líquido")]
 public decimal ValorLiquido
 {
  // Recomputed on each read, e.g. 100 + 10 - 20 = 90.
  get => ValorParcela + ValorAcrescimo - ValorAbatimento;
  set => valorLiquido = value;
 }

 private string observacao;
 [Display(Name = "Observação")]
 [StringLength(500, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
 public string Observacao
 {
  get => observacao;
  // Empty notes are stored as null; StringLength sets no minimum here.
  set => observacao = string.IsNullOrEmpty(value) ? null : value;
 }

 /// <summary>
 /// Runs inside the ValorParcela setter before its field changes, clearing abatement and surcharge
 /// through their setters.
 /// </summary>
 private decimal ZerarValorParcela()
 {
  ValorAbatimento = 0;
  ValorAcrescimo = 0;
  return 0;
 }

 public virtual PlanoConta PlanoConta { get; set; }
 public virtual EntradaDado EntradaDado { get; set; }

 [Display(Name = "Entrada")]
 [StringLength(1, ErrorMessage = "A {0} deve ter no mínimo {2} caracteres.", MinimumLength = 1)]
 public string Entrada { get; set; } = "D";
}
