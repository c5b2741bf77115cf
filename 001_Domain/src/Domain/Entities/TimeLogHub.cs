/*
 * Tracks a hub connection per company and store: the connection id, personal id, device type,
 * version and the time of the latest connection.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Entities;

public partial class TimeLogHub
{
    public int Id { get; set; }
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public string ConnectionId { get; set; } = null!;
    public string PersonalId { get; set; } = null!;
    public EDeviceType Dispositivo { get; set; }
    public string Versao { get; set; } = null!;
    public DateTime UltimaConexao { get; set; }

    // Relacionamento com as tabelas
    public virtual Empresa Empresa { get; set; } = null!;
}
