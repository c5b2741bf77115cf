/*
 * Company record tied to a Chave and an Ambiente, with status, names, location, Cnpj, optional
 * dates and a note.
 */
namespace Pelrifen.Domain.Dtos;

public class EmpresaKeyContratoDTO
{
    public int EmpresaId { get; set; }
    public string Chave { get; set; }
    public string Ambiente { get; set; }
    public string Status { get; set; }
    public string RazaoSocial { get; set; }
    public string NomeFantasia { get; set; }
    public int? MunicipioId { get; set; }
    public string Municipio { get; set; }
    public int? EstadoId { get; set; }
    public string Estado { get; set; }
    public string Cnpj { get; set; }
    public DateTime? DataCadastro { get; set; }
    public DateTime? DataCancelamento { get; set; }
    public string Observacao { get; set; }

    /// <summary>
    /// Builds a new key from two random GUIDs in default format joined by a hyphen: 36 + 1 + 36 =
    /// 73 characters. It does not assign Chave.
    /// </summary>
    public static string GerarChave()
    {
        var t1 = Guid.NewGuid();
        var t2 = Guid.NewGuid();
        return $"{t1}-{t2}";
    }
}
