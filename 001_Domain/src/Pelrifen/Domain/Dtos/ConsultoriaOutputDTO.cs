/*
 * Output shape for one Consultoria: status, company names, location fields, Cnpj and a
 * DataCadastro that is null when unset.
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
