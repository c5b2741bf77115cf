using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Carries a role's Id, Role code, Nome and Descricao.
/// </summary>
public class SegurancaRoleOutputDTO
{
    public int Id { get; set; }
    public string Role { get; set; }
    public string Nome { get; set; }
    public string Descricao { get; set; }
}
