/*
 * Describes one store of a company for listing, with its number, type, status, address fields and
 * CNPJ.
 */
namespace Pelrifen.Domain.Dtos
{
    public class EmpresaLojaOutputDTO
    {
        public int Id { get; set; }
        public int LojaId { get; set; }
        public string NumeroLoja { get; set; }
        public string Tipo { get; set; }
        public string Status { get; set; }
        public string NomeFantasia { get; set; }
        public string Estado { get; set; }
        public string Municipio { get; set; }
        public string Bairro { get; set; }
        public string Cnpj { get; set; }
        /// <summary>
        /// Selecionado starts as true, so every new row counts as chosen until a caller clears it.
        /// </summary>
        public bool Selecionado { get; set; } = true;
    }
}
