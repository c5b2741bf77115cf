/*
 * Tracks a hub connection by ConnectionId and PersonalId, with device, Versao and UltimaConexao;
 * unlike TimeLogConnection it links only to an Empresa, not a Usuario.
 */
using Pelrifen.Domain.Enums;
using System;

#nullable disable
namespace Pelrifen.Domain.Entities;

public class TimeLogHub
{
    public int Id { get; set; }
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public string ConnectionId { get; set; }
    public string PersonalId { get; set; }
    public EDeviceType Dispositivo { get; set; }
    public string Versao { get; set; }
    public DateTime UltimaConexao { get; set; }

    public virtual Empresa Empresa { get; set; }
}
