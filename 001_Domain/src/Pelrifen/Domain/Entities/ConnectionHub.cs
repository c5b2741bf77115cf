/*
 * Records a connected device for an Empresa, with its device type, version and last connection
 * time; LojaId starts at 0, not null.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Entities;

public class ConnectionHub
{
    public int Id { get; set; }
    public int EmpresaId { get; set; }
    public int? LojaId { get; set; } = 0;
    public string PersonalId { get; set; }
    public EDeviceType DeviceType { get; set; }
    public string Version { get; set; }
    public DateTime LastConnection { get; set; }
    public virtual Empresa Empresa { get; set; }
}
