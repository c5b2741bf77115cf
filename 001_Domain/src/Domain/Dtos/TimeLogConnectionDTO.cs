using System;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Carries one connection entry for a user with company names, time, device and Versao. EmpresaId
/// and LojaId are nullable, so an entry can lack either one.
/// </summary>
public class TimeLogConnectionDTO
{
    public long             Id { get; set; }
    public int?             EmpresaId { get; set; }
    public int?             LojaId { get; set; }

    public string           RazaoSocial { get; set; }
    public string           NomeFantasia { get; set; }
    public int              UsuarioId { get; set; }
    public string           Nome { get; set; }
    public DateTime         DataHora { get; set; }
    public EDeviceType      Dispositivo { get; set; } 
    public string           Versao { get; set; }
}
