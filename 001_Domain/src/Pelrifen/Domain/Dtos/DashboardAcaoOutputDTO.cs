/*
 * Output row for one dashboard action, with company, id, store list and period as text, and the
 * user.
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
