/*
 * Mirrors the financial entry for management data, keyed by company, store, entry and item number.
 * It is dated by emission instead of due date and has only abatimento and acréscimo as
 * adjustments. Blank text becomes "NÃO INFORMADO" or null, and null ids become 0. The amount
 * setters compare against ValorParcela and their own stored value, so ValorParcela should be
 * assigned first.
 */
using System;
using System.ComponentModel.DataAnnotations;


namespace Pelrifen.Domain.Entities
{
    public class DadoGerencial
    {
        private int? pessoaId;
        private string nome;
        private int? historicoId;
        private string descricao;
        private string numeroDocumento;
        private string observacao;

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

        [Display(Name = "Data de Emissão")]
        [Required(ErrorMessage = "Informe a {0}.")]
        public DateTime DataEmissao { get; set; }

        private decimal valorParcela;
        [Display(Name = "Valor Parcela")]
        [Range(int.MinValue, int.MaxValue, ErrorMessage = "Informe o Valor da Parcela.")]
        public decimal ValorParcela
        {
            get => valorParcela;
            // Assigning 0, or the current abatimento minus acréscimo, clears both adjustments and
            // stores 0. For example, with abatimento 50 and acréscimo 10, assigning 40 zeroes all
            // three.
            set => valorParcela = value == 0 || value == (ValorAbatimento - ValorAcrescimo) ? ZerarValorParcela() : value;
        }

        private decimal valorAbatimento;
        [Display(Name = "Valor Abatimento")]
        public decimal ValorAbatimento
        {
            get => valorAbatimento;
            // The bound includes the amount already stored. With parcela 100 and abatimento 0,
            // assigning 150 stores 0; after storing 50, a later 140 is kept because 140 ≤ 150.
            set => valorAbatimento = value > ValorParcela + ValorAbatimento ? 0 : value;
        }

        private decimal valorAcrescimo;
        [Display(Name = "Valor Acrescimo")]
        public decimal ValorAcrescimo
        {
            get => valorAcrescimo;
            // Acréscimo gets the same check against parcela plus its own current value, so while
            // both are 0, any positive amount is stored as 0.
            set => valorAcrescimo = value > ValorParcela + ValorAcrescimo ? 0 : value;
        }

        private decimal valorLiquido;
        [Display(Name = "Valor Líquido")]
        public decimal ValorLiquido
        {
            // Recomputed on every read, e.g. 100 + 10 − 30 = 80.
            get => ValorParcela + ValorAcrescimo - ValorAbatimento;
            set => valorLiquido = value;
        }

        /// <summary>
        /// Runs inside the ValorParcela setter; both setters store 0 for an input of 0.
        /// </summary>
        private decimal ZerarValorParcela()
        {
            ValorAbatimento = 0;
            ValorAcrescimo = 0;
            return 0;
        }


        [Display(Name = "Observação")]
        [StringLength(500, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
        public string Observacao { get => observacao; set => observacao = string.IsNullOrEmpty(value) ? null : value; }

        [Display(Name = "Entrada")]
        [StringLength(1, MinimumLength = 1, ErrorMessage = "A {0} deve ter no mínimo {2} caracteres.")]
        public string Entrada { get; set; } = "D";

        public virtual PlanoConta? PlanoConta { get; set; }
        public virtual EntradaDado? EntradaDado { get; set; }


    }
}
