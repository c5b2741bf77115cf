/*
 * Company or store row with store number, type, status, both names, neighborhood, municipality and
 * state ids and names, and Cnpj. DataCadastro and DataCancelamento are optional and stay null
 * until set.
 */
namespace Pelrifen.Domain.Dtos;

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
    public DateTime? DataCadastro { get; set; }
    public DateTime? DataCancelamento { get; set; }
}
