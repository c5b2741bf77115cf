namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Carries an exit type's Id, Status, Descricao and Tipo.
/// </summary>
public class TipoSaidaOutputDTO
{
    public int Id { get; set; }
    public string Status { set; get; }
    public string Descricao { get; set; }
    public string Tipo { get; set; }
}
