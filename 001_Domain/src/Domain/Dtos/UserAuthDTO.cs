using System.Text.Json.Serialization;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Identifies a user by EmpresaId and UsuarioId together with the EDeviceType of the request.
/// </summary>
public class UserAuthDTO
{
    public int      EmpresaId { get; set; }
    public int      UsuarioId { get; set; }
    public EDeviceType DeviceCode { get; set; }
}
