using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Pelrifen.Domain.Dtos
{
    /// <summary>
    /// Editable purchase-limit row; the computed getters ignore their backing fields, so values
    /// assigned to them are never returned.
    /// </summary>
    public class LimiteCompraEditarDTO
    {
        public bool Editado { get; set; }

        public int Item { get; set; }

        public int? MercadologicoId { get; set; }

        public string Mercadologico { get; set; }

        public decimal RealizadoValorCompra { get; set; }

        public decimal ValorAjusteLimiteCompra { get; set; }

        public decimal SaldoCompraMesAnterior { get; set; }

        public decimal SaldoCompraMes { get; set; }

        private decimal saldoCompra; // Campo privado para armazenar o valor
        public decimal SaldoCompra
        {
            get
            {
                // Proriedade substitui-se pelos campos SaldoCompraMesAnterior e SaldoCompraMes.
                return SaldoCompraMesAnterior + SaldoCompraMes;
            }
            set
            {
                saldoCompra = value; // Define o valor do campo, se necessário
            }
        }

        public decimal ValorLimitePeriodo { get; set; }

        private decimal valorLimiteIdeal; // Campo privado para armazenar o valor
        public decimal ValorLimiteIdeal
        {
            get
            {
                // Calcula o valor dinamicamente
                return SaldoCompraMesAnterior + SaldoCompraMes + ValorLimitePeriodo;
            }
            set
            {
                valorLimiteIdeal = value; // Define o valor do campo, se necessário
            }
        }

        private decimal valorLimiteAjustado; // Campo privado para armazenar o valor
        public decimal ValorLimiteAjustado
        {
            get
            {
                // Calcula o valor dinamicamente
                return SaldoCompraMesAnterior + SaldoCompraMes + ValorLimitePeriodo + ValorAjusteLimiteCompra;
            }
            set
            {
                valorLimiteAjustado = value; // Define o valor do campo, se necessário
            }
        }
    }
}
