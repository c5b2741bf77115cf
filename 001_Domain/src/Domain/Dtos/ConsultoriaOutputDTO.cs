/*
 * Listing row for a consultoria: status, names, location, Cnpj and an optional registration date
 * that may be null.
 */
namespace Pelrifen.Domain.Dtos;

public class ConsultoriaOutputDTO
{
    public int Id { get; set; }
    public string Status { get; set; }
    public string RazaoSocial { get; set; }
    public string NomeFantasia { get; set; }
    public string Bairro { get; set; }
    public string Municipio { get; set; }
    public string Estado { get; set; }
    public string Cnpj { get; set; }
    public DateTime? DataCadastro { get; set; }
}
