/*
 * Links a notification to one recipient user; a null DataHoraVisualizado means no viewing time is
 * recorded.
 */
namespace Pelrifen.Domain.Entities;

public partial class NotificacaoUsuario
{
    public long NotificacaoId { get; set; } 
    public int UsuarioId { get; set; }

    public DateTime? DataHoraVisualizado { get; set; }

    // Relacionamento com as tabelas
    public virtual Notificacao Notificacao { get; set; } = null!;
    public virtual Usuario Usuario { get; set; } = null!;
}
