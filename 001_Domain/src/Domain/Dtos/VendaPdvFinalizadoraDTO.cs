/*
 * Pairs a description with a decimal amount, one row per Finalizadora.
 */
namespace Pelrifen.Domain.Dtos
{
    public class VendaPdvFinalizadoraDTO
    {
        public string Descricao { get; set; }
        public decimal Valor { get; set; }
    }
}
