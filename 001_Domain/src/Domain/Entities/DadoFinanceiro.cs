/*
 * Holds one numbered financial entry of an EntradaDado, with account, party, history and document
 * data plus installment amounts. Text setters replace blanks with "NÃO INFORMADO" or null, and id
 * setters replace null with 0. The amount setters read each other's current values, so the order
 * of assignment changes the result: assign ValorParcela and ValorAcrescimo before ValorAbatimento
 * and ValorDeducao.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities
{
    public class DadoFinanceiro    
    {

        private int? pessoaId;
        private string nome;
        private int? historicoId;
        private string descricao;
        private string numeroDocumento;

        public int EmpresaId { get; set; }
        public int LojaId { get; set; }
        public int EntradaDadoId { get; set; }
        public int Item { get; set; }

        [Display(Name = "Plano de Conta")]
        public int? PlanoContaId { get; set; }

        [Display(Name = "Origem")]
        public int? Origem { get; set; }

        [Display(Name = "Client/Fornec. ID")]
        public int? PessoaId { get => pessoaId; set => pessoaId = !value.HasValue ? 0 : value; }

        [Display(Name = "Client/Fornec.")]    
        [StringLength(255, MinimumLength = 1, ErrorMessage = "O Nome do {0} deve ter no mínimo {2} caracteres.")]
        public string Nome { get => nome; set => nome = string.IsNullOrEmpty(value) ? "NÃO INFORMADO" : value; }

        [Display(Name = "Histórico ID")]
        public int? HistoricoId { get => historicoId; set => historicoId = !value.HasValue ? 0 : value; }

        [Display(Name = "Histórico")]
        [StringLength(255, MinimumLength = 1, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.")]
        public string Descricao { get => descricao; set => descricao = string.IsNullOrEmpty(value) ? "NÃO INFORMADO" : value; }

        [Display(Name = "Número do Documento")]
        [StringLength(100, ErrorMessage = "O {0} deve ter no máximo {1} caracteres.")]
        public string NumeroDocumento { get => numeroDocumento; set => numeroDocumento = string.IsNullOrEmpty(value) ? null : value; }

        [Display(Name = "Data de Venc./Pagto.")]
        [Required(ErrorMessage = "Informe a {0}.")]
        public DateTime DataVencimento { get; set; }

        private decimal valorParcela;
        [Display(Name = "Valor Parcela")]
        [Range(int.MinValue, int.MaxValue, ErrorMessage = "Informe o Valor da Parcela.")]
        public decimal ValorParcela
        {
            get => valorParcela;
            // Assigning 0, or a value equal to the stored abatimento plus deduction minus
            // acréscimo, clears all three adjustments and stores 0. For example, with parcela
            // already 50, abatimento 20 and deduction 10, assigning 30 zeroes everything.
            set => valorParcela = value == 0 || value == (ValorAbatimento + ValorDeducao - ValorAcrescimo) ? ZerarValorParcela() : value;
        }

        private decimal valorAbatimento;
        [Display(Name = "Valor Abatimento")]
        public decimal ValorAbatimento
        {
            get => valorAbatimento;
            // Stored as 0 when it plus the current deduction exceeds parcela plus acréscimo. With
            // parcela 100, acréscimo 0 and deduction 80, assigning 30 stores 0 because 110 > 100,
            // while 20 is kept.
            set => valorAbatimento = value + ValorDeducao > ValorParcela + ValorAcrescimo ? 0 : value;
        }

        private decimal valorDeducao;
        [Display(Name = "Valor Dedução")]
        public decimal ValorDeducao
        {
            get => valorDeducao;
            // Mirrors the abatimento rule against the current abatimento, so while ValorParcela is
            // still 0, any positive deduction is stored as 0.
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
            // Recomputed from the four amounts on every read, e.g. 100 + 5 − (30 + 10) = 65.
            get => ValorParcela + ValorAcrescimo - (ValorAbatimento + ValorDeducao);
            set => valorLiquido = value;
        }

        /// <summary>
        /// Each assignment here goes through its setter, and an input of 0 stores 0 whatever the
        /// other amounts are; the method returns 0 so the caller can store it as the parcela.
        /// </summary>
        private decimal ZerarValorParcela()
        {
            ValorAbatimento = 0;
            ValorDeducao = 0;
            ValorAcrescimo = 0;
            return 0;
        }


        [Display(Name = "Observação")]
        [StringLength(500, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
        public string Observacao { get; set; }

        [Display(Name = "Entrada")]
        [StringLength(1, MinimumLength = 1, ErrorMessage = "A {0} deve ter no mínimo {2} caracteres.")]
        public string Entrada { get; set; } = "D";

        public virtual PlanoConta? PlanoConta { get; set; }
        public virtual EntradaDado? EntradaDado  { get; set; }

    }
}
