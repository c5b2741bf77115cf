/*
 * Lists a company's identifying and location fields for activation, together with its current
 * status.
 */
namespace Pelrifen.Domain.Dtos
{
    public class EmpresaAtivarOutputDTO
    {
        public int Id { get; set; }
        public string Status { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        public string Municipio { get; set; }
        public string Estado { get; set; }
    }
}
