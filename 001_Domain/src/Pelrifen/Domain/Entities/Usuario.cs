/*
 * User entity with login details, profile flags and optional Empresa, LojaId and Consultoria
 * scope. It owns the user's dashboard actions, time logs, company, Mercadologico and role links.
 * The DataAnnotations attributes define validation, and it runs only where a caller validates the
 * object. The ConfirmaSenha field has no column and exists only for that validation.
 */
using Pelrifen.Domain.Validations;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Pelrifen.Domain.Entities;

public class Usuario
{
    /// <summary>
    /// Starts every owned collection empty, so a new Usuario can take links without null checks.
    /// </summary>
    public Usuario() 
    { 
        DashboardAcoes = new HashSet<DashboardAcao>();
        TimeLogs = new HashSet<TimeLog>();
        TimeLogConnections = new HashSet<TimeLogConnection>();
        UsuarioEmpresas = new HashSet<UsuarioEmpresa>();
        UsuarioMercadologicos = new HashSet<UsuarioMercadologico>();
        UsuarioRoles = new HashSet<UsuarioRole>();
    }

    public int Id { get; set; }

    /// <summary>
    /// Optional; at most 15 characters.
    /// </summary>
    [Display(Name = "Sds")]
    [StringLength(15, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
    public string Sds { get; set; }

    /// <summary>
    /// Required, and between 3 and 30 characters; {2} in the message becomes 3.
    /// </summary>
    [Display(Name = "Nome")]
    [Required(ErrorMessage = "Informe o nome do usuário.")]
    [StringLength(30, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 3)]
    public string Nome { get; set; }

    [Display(Name = "Login")]
    [Required(ErrorMessage = "Informe o login de acesso.")]
    [EmailAddress(ErrorMessage = "Formato do e-mail inválido.")]
    [StringLength(100, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 10)]
    public string Login { get; set; }

    /// <summary>
    /// MinimumLength 0 allows an empty value, so the only limit is 11 characters.
    /// </summary>
    [Display(Name = "Celular")]
    [StringLength(11, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 0)]
    public string Celular { get; set; }
    
    /// <summary>
    /// Raw image bytes, with FotoType describing their content type for whoever renders them.
    /// </summary>
    public byte[] Foto { get; set; }
    public string FotoType { get; set; }

    /// <summary>
    /// Required and 6 to 32 characters; DataType.Password only hints how the field is rendered.
    /// </summary>
    [Display(Name = "Senha")]
    [Required(ErrorMessage = "Informe uma senha.")]
    [DataType(DataType.Password)]
    [StringLength(32, ErrorMessage = "A {0} deve ter no mínimo {2} caracteres.", MinimumLength = 6)]
    public string Senha { get; set; }
    
    /// <summary>
    /// [NotMapped], so it is never stored. Because it is [Required] and compared to Senha, any
    /// validation of a Usuario fails unless ConfirmaSenha is set and equal to Senha.
    /// </summary>
    [NotMapped]
    [Required(ErrorMessage = "Informe a senha novamente.")]
    [StringLength(32, ErrorMessage = "A Senha deve ter no mínimo {2} caracteres.", MinimumLength = 6)]
    [DataType(DataType.Password)]
    [Compare("Senha", ErrorMessage = "As Senhas não conferem.")]
    public string ConfirmaSenha { get; set; }

    public bool AlterarConfiguracao { get; set; }
    public bool ReceberNotificacao { get; set; }
    public bool AcessoAdmin { get; set; }

    /// <summary>
    /// The int default of 0 lies outside 1–6, so a new Usuario fails validation until Perfil is
    /// set.
    /// </summary>
    [Display(Name = "Perfil")]
    [Range(1, 6, ErrorMessage = "Informe o perfil.")]
    public int Perfil { get; set; }

    /// <summary>
    /// Starts as "A" and has no validation attributes.
    /// </summary>
    [Display(Name = "Status")]
    public string Status { get; set; } = "A";

    /// <summary>
    /// All three scope ids are nullable, so a user can exist without an Empresa, LojaId or
    /// Consultoria.
    /// </summary>
    public int? EmpresaId { get; set; }
    public int? LojaId { get; set; }
    public int? ConsultoriaId { get; set; }

    /// <summary>
    /// DataAtivo takes local time while LastUpdate takes UTC, so convert one of them before
    /// comparing the two.
    /// </summary>
    public DateTime DataAtivo { get; set; } = DateTime.Now;
    public DateTime? DataInativo { get; set; }
    public DateTime? LastUpdate { get; set; } = DateTime.UtcNow;

    public virtual Empresa Empresa { get; set; }
    public virtual Consultoria Consultoria { get; set; }
    public virtual ICollection<DashboardAcao> DashboardAcoes { get; set; }
    public virtual ICollection<TimeLog> TimeLogs { get; set; }
    public virtual ICollection<TimeLogConnection> TimeLogConnections { get; set; }
    public virtual ICollection<UsuarioEmpresa> UsuarioEmpresas { get; set; }
    public virtual ICollection<UsuarioMercadologico> UsuarioMercadologicos { get; set; }
    public virtual ICollection<UsuarioRole> UsuarioRoles { get; set; }
}
