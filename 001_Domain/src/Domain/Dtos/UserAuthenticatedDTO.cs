using System.Text.Json.Serialization;

namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Carries an authenticated user's identity plus notification and task counts. Because it is a
/// record, two instances with equal property values compare as equal.
/// </summary>
public record UserAuthenticatedDTO
{
    public int      EmpresaId { get; set; }
    public string   CompanyName { get; set; }
    public int      UsuarioId { get; set; }
    public string   UserName { get; set; }
    public string   UserLogin { get; set; }
    public string   UserPictureId { get; set; }
    public string   UserProfile { get; set; }
    public int      NotificationCount { get; set; }
    public int      TaskCount{ get; set; }
    public int      Validade { get; set; }
}
