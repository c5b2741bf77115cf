/*
 * Holds one row of a purchase-limit export. It places a Mercadologico in its five-level hierarchy
 * and carries its balances, adjustment and limit values.
 */
namespace Pelrifen.Domain.Dtos
{
    public class LimiteCompraExportarMasterDTO
    {
        /// <summary>
        /// LojaId is nullable, so a row may belong to no store.
        /// </summary>
        public int? LojaId { get; set; }
        
        public int MercadologicoId { get; set; }
        public int? Mercadologico1 { get; set; }
        public int? Mercadologico2 { get; set; }
        public int? Mercadologico3 { get; set; }
        public int? Mercadologico4 { get; set; }
        public int? Mercadologico5 { get; set; }
        public int Nivel { get; set; }
        public string Descricao { get; set; }
        public decimal SaldoCompraMesAnterior { get; set; }
        public decimal SaldoCompraAnterior { get; set; }
        public decimal ValorAjusteLimiteCompra { get; set; }
        public decimal ValorLimite { get; set; }
        private decimal valorLimiteIdeal; // Campo privado para armazenar o valor
        public decimal ValorLimiteIdeal
        {
            get
            {
                // Calcula o valor dinamicamente
                var result = valorLimiteIdeal < 0 ? 0 : valorLimiteIdeal;

                return result;
            }
            set
            {
                valorLimiteIdeal = value; // Define o valor do campo, se necessário
            }
        }
    }
}
