using System;
using System.ComponentModel.DataAnnotations;

namespace Domain.Entities
{
    /// <summary>
    /// One financial entry line, told apart by EmpresaId, LojaId, EntradaDadoId and Item.
    /// </summary>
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

        /// <summary>
        /// Range is given in int bounds. Parts of the decimal range outside them fail validation.
        /// </summary>
        [Display(Name = "Valor Parcela")]
        [Range(int.MinValue, int.MaxValue, ErrorMessage = "Informe o Valor da Parcela.")]
        public decimal ValorParcela { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorDeducao { get; set; }
        public decimal ValorAcrescimo { get; set; }
        /// <summary>
        /// Net value is stored, not computed here. Callers keep it in step with the other value
        /// fields.
        /// </summary>
        public decimal ValorLiquido { get; set; }


        [Display(Name = "Observação")]
        [StringLength(500, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
        public string Observacao { get; set; }

        /// <summary>
        /// Exactly one character, default "D".
        /// </summary>
        [Display(Name = "Entrada")]
        [StringLength(1, MinimumLength = 1, ErrorMessage = "A {0} deve ter no mínimo {2} caracteres.")]
        public string Entrada { get; set; } = "D";

        public virtual PlanoConta? PlanoConta { get; set; }
        public virtual EntradaDado? EntradaDado  { get; set; }

    }
}
