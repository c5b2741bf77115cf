/*
 * Output shape for one device connection under an EmpresaId: company names, device type, version
 * and last connection time.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

public class ConnectionHubOutputDTO
{
    public int Id { get; set; }
    public int EmpresaId { get; set; }
    public string RazaoSocial { get; set; }
    public string NomeFantasia { get; set; }
    /// <summary>
    /// Nullable but starts at 0, so an unset store reads 0 rather than null.
    /// </summary>
    public int? LojaId { get; set; } = 0;
    public string PersonalId { get; set; }
    public EDeviceType DeviceType { get; set; }
    public string Version { get; set; }
    public DateTime LastConnection { get; set; }
    public string Status { get; set; } = "Off";
}
