/*
 * One store of a company for a selectable list, with location, Cnpj and status.
 */
namespace Pelrifen.Domain.Dtos;

public class EmpresaLojaOutputDTO
{
    public int Id { get; set; }
    public int LojaId { get; set; }
    public string NumeroLoja { get; set; }
    public string Tipo { get; set; }
    public string Status { get; set; }
    /// <summary>
    /// True for any Status other than "A", including null.
    /// </summary>
    public bool State => Status != "A";
    public string NomeFantasia { get; set; }
    public string Estado { get; set; }
    public string Municipio { get; set; }
    public string Bairro { get; set; }
    public string Cnpj { get; set; }
    /// <summary>
    /// New rows start selected.
    /// </summary>
    public bool Selecionado { get; set; } = true;
}
