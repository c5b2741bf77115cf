/*
 * One connection event per user, with company, store, timestamp, device type and client Versao,
 * plus navigation to Empresa and Usuario.
 */
using Pelrifen.Domain.Enums;
using System;

#nullable disable
namespace Pelrifen.Domain.Entities;

public class TimeLogConnection
{
    public long Id { get; set; }
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }
    public int UsuarioId { get; set; }
    public DateTime DataHora { get; set; }
    public EDeviceType Dispositivo { get; set; }
    public string Versao { get; set; }
    public virtual Empresa Empresa { get; set; }
    public virtual Usuario Usuario { get; set; }
}
