/*
 * Carries a supplier's identifier, corporate name and one decimal amount.
 */
namespace Pelrifen.Domain.Dtos.Analytics
{
    public class ListaCompraFornecedorDTO
    {
        public int FornecedorId { get; set; }
        public string RazaoSocial { get; set; }
        public decimal Valor { get; set; }
    }
}
