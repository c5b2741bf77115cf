/*
 * A notification for a user, optionally scoped to a company and store, whose per-recipient viewing
 * state is kept in NotificacaoUsuario rows.
 */
namespace Pelrifen.Domain.Entities;

public partial class Notificacao
{
    public long Id { get; set; }

    public int? EmpresaId { get; set; } 
    public int? LojaId { get; set; }
    public int UsuarioId { get; set; }

    public long OrigemId { get; set; } //ID do objeto que está gerando a notificação
    public string? Origem { get; set; }

    public DateTime DataHora { get; set; }

    public string? Mensagem { get; set; }

    // Relacionamento com as tabelas
    public virtual Empresa? Empresa { get; set; }
    public virtual Usuario Usuario { get; set; } = null!;
    /// <summary>
    /// Starts empty, so recipient rows can be appended straight away.
    /// </summary>
    public virtual ICollection<NotificacaoUsuario> NotificacoesUsuarios { get; set; } = []; 
}
