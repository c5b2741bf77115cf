/*
 * Action summary for a company: stores and period as text, plus the user's id and name.
 */
namespace Pelrifen.Domain.Dtos;

public class DashboardAcaoOutputDTO
{
    public int EmpresaId { get; set; }
    public int Id { get; set; }
    public string Lojas { get; set; }
    public string Periodo { get; set; }
    public int UsuarioId { get; set; }
    public string UsuarioNome { get; set; }
}
