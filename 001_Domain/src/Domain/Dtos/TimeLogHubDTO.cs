using System;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Carries a connection's hub and user identifiers, company names, device, Versao and last
/// connection time. Status reads "Off" until it is assigned, so a new instance starts in that
/// state.
/// </summary>
public class TimeLogHubDTO
{
    public long                 Id { get; set; }
    public int?                 EmpresaId { get; set; }
    public int?                 LojaId { get; set; }
    public string               RazaoSocial { get; set; }
    public string               NomeFantasia { get; set; }
    public string               ConnectionId { get; set; }
    public string               PersonalId { get; set; }
    public string               Nome { get; set; }
    public string               Status { set; get; } = "Off"; 
    public EDeviceType          Dispositivo { get; set; }
    public string               Versao { get; set; }
    public DateTime             UltimaConexao { get; set; }
}
