/*
 * Returns a company or store record with its names, CNPJ, neighbourhood, city and state (as
 * optional ids plus names) and registration date.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos
{
    public class EmpresaOutputDTO
    {
        public int Id { get; set; }
        public int LojaId { get; set; }
        public string NumeroLoja { get; set; }
        public string Tipo { get; set; }
        public string Status { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        public string Bairro { get; set; }
        public int? MunicipioId { get; set; }
        public string Municipio { get; set; }
        public int? EstadoId { get; set; }
        public string Estado { get; set; }
        public string Cnpj { get; set; }        
        /// <summary>
        /// DataCadastro is nullable, so a record without a registration date stays null instead of
        /// taking DateTime.MinValue.
        /// </summary>
        public DateTime? DataCadastro { get; set; }
    }
}
