/*
 * Describes one connected device for a company: its identity, device type, version, last
 * connection time and status.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

public class ConnectionHubOutputDTO
{
    public int Id { get; set; }
    /// <summary>
    /// Nullable, yet defaults to 0 rather than null.
    /// </summary>
    public int? LojaId { get; set; } = 0;
    public int EmpresaId { get; set; }
    public string RazaoSocial { get; set; }
    public string NomeFantasia { get; set; }
    public string PersonalId { get; set; }
    public EDeviceType DeviceType { get; set; }
    public string Version { get; set; }
    public DateTime LastConnection { get; set; }
    /// <summary>
    /// Starts as "Off" until a caller sets another status.
    /// </summary>
    public string Status { get; set; } = "Off";

}
