/*
 * User entity holding login, profile, status, optional links to a company, store and consultoria,
 * and navigation collections for related records. Its data annotations drive model validation and
 * error text, where {0} is the display name, {1} the maximum and {2} the minimum length.
 * ConfirmaSenha is NotMapped, so it is compared with Senha during validation but not stored as a
 * column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Pelrifen.Domain.Dtos;

namespace Pelrifen.Domain.Entities;

public class Usuario
{
    public Usuario() {}
    
    public int Id { get; set; }
    public Guid? FotoId { get; set; }
    
    /// <summary>
    /// Optional and at most 15 characters; its message names only the maximum.
    /// </summary>
    [Display(Name = "Sds")]
    [StringLength(15, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
    public string? Sds { get; set; }
    
    /// <summary>
    /// Required and 3 to 30 characters; a 2-letter name, for example, fails with the minimum-length
    /// message.
    /// </summary>
    [Display(Name = "Nome")]
    [Required(ErrorMessage = "Informe o nome do usuário.")]
    [StringLength(30, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 3)]
    public string Nome { get; set; }
    
    /// <summary>
    /// Must have valid e-mail form and be 10 to 100 characters long.
    /// </summary>
    [Display(Name = "Login")]
    [Required(ErrorMessage = "Informe o login de acesso.")]
    [EmailAddress(ErrorMessage = "Formato do e-mail inválido.")]
    [StringLength(100, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 10)]
    public string Login { get; set; }
    
    /// <summary>
    /// Optional and at most 11 characters; MinimumLength 0 lets an empty string pass.
    /// </summary>
    [Display(Name = "Celular")]
    [StringLength(11, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 0)]
    public string? Celular { get; set; }

    /// <summary>
    /// Image bytes paired with the FotoType string; neither has validation attributes.
    /// </summary>
    public byte[] Foto { get; set; }
    public string FotoType { get; set; }
    
    /// <summary>
    /// Required and 6 to 32 characters; DataType.Password only hints how a UI should render it.
    /// </summary>
    [Display(Name = "Senha")]
    [Required(ErrorMessage = "Informe uma senha.")]
    [DataType(DataType.Password)]
    [StringLength(32, ErrorMessage = "A {0} deve ter no mínimo {2} caracteres.", MinimumLength = 6)]
    public string Senha { get; set; }
    
    /// <summary>
    /// Must repeat Senha exactly, and a mismatch fails validation with its own message.
    /// </summary>
    [NotMapped]
    [Required(ErrorMessage = "Informe a senha novamente.")]
    [StringLength(32, ErrorMessage = "A Senha deve ter no mínimo {2} caracteres.", MinimumLength = 6)]
    [DataType(DataType.Password)]
    [Compare("Senha", ErrorMessage = "As Senhas não conferem.")]
    public string ConfirmaSenha { get; set; }
    
    public bool ReceberNotificacao { get; set; }
    
    public bool AcessoAdmin { get; set; }
    
    /// <summary>
    /// Must be 1 to 6, so the default 0 fails the range check until a profile is chosen.
    /// </summary>
    [Display(Name = "Perfil")]
    [Range(1,6, ErrorMessage = "Informe o perfil.")]
    public int Perfil { get; set; }
    
    /// <summary>
    /// New users start with status "A".
    /// </summary>
    public string Status { get; set; } = "A";
    
    public bool AlterarConfiguracao { get; set; }

    /// <summary>
    /// DataAtivo starts at local time, while LastUpdate starts at UTC.
    /// </summary>
    public DateTime DataAtivo { get; set; } = DateTime.Now;

    public int? EmpresaId { get; set; }
    
    public int? LojaId { get; set; }
    
    public int? ConsultoriaId { get; set; }
    
    public DateTime? DataInativo { get; set; }
    
    public DateTime? LastUpdate { get; set; } = DateTime.UtcNow;

    public virtual Empresa? Empresa { get; set; }

    public virtual Consultoria? Consultoria { get; set; }
    
    /// <summary>
    /// These collections start empty, so navigation lists are never null on a newly built user.
    /// </summary>
    public virtual ICollection<DashboardAcao> DashboardAcoes { get; set; } = [];

    public virtual ICollection<TimeLog> TimeLogs { get; set; } = [];
    
    public virtual ICollection<TimeLogConnection> TimeLogConnections { get; set; } = [];
    
    public virtual ICollection<UsuarioEmpresa> UsuarioEmpresas { get; set; } = [];
    
    public virtual ICollection<UsuarioMercadologico> UsuarioMercadologicos { get; set; } = [];
    
    public virtual ICollection<UsuarioRole> UsuarioRoles { get; set; } = [];
    
    public virtual ICollection<UsuarioGrupo> UsuarioGrupos { get; set; } = [];
    
    public virtual ICollection<Feed> Feeds { get; set; } = [];
    
    public virtual ICollection<NotificacaoUsuario> NotificacoesUsuarios { get; set; } = [];
    
    public virtual ICollection<Notificacao> Notificacoes { get; set; } = [];
    
    public virtual ICollection<Post> Posts { get; set; } = [];
    
    public virtual ICollection<PostComentario> PostsComentarios { get; set; } = [];
    
    public virtual ICollection<PostReacao> PostsReacos { get; set; } = [];
    
    public virtual ICollection<TarefaComentario> TarefasComentarios { get; set; } = [];
    
    public virtual ICollection<GrupoUsuario> GrupoUsuarios { get; set; } = [];
    
    public virtual ICollection<QuadroTarefaUsuario> QuadrosTarefasUsuarios { get; set; } = [];
    
    public virtual ICollection<TarefaUsuario> TarefasUsuarios { get; set; } = [];
    
    public virtual ICollection<GatilhoUsuario> GatilhosUsuarios { get; set; } = [];
}
