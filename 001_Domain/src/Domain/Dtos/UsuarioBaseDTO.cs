using System;

namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Carries a user's base fields. DataAtivo is always present, while FotoId, DataInativo and
/// LastUpdate are nullable and stay null when unknown.
/// </summary>
public class UsuarioBaseDTO
{
    public int      Id { get; set; }
    public Guid?    FotoId { get; set; }
    public string   Status { get; set; }
    public string   Sds { get; set; }
    public string   Nome { get; set; }
    public string   Login { get; set; }
    public string   Celular { get; set; }
    public bool     ReceberNotificacao { get; set; }
    public int      Perfil { get; set; }
    public DateTime DataAtivo { get; set; }
    public DateTime? DataInativo { get; set; }
    public DateTime? LastUpdate { get; set; }
}
