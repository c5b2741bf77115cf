/*
 * Holds one company record: identification, address, contact and date fields, plus collections of
 * every kind of record tied to the company. Many string properties use a private backing field
 * whose setter turns an empty string into null, so "" and null are stored and read back the same
 * way. Validation attributes from System.ComponentModel.DataAnnotations supply display names and
 * Portuguese error messages. In those messages {0} is the display name, {1} the maximum length and
 * {2} the minimum length. The type has no methods, so nothing here depends on the order of calls.
 */
namespace Pelrifen.Domain.Entities;

using System.ComponentModel.DataAnnotations;


public class Empresa
{

    public int Id { get; set; }

    public int LojaId { get; set; }

    /// <summary>
    /// RequiredAttribute rejects null, empty and whitespace-only strings. The null! initializer
    /// leaves this null on a new instance, so validation fails until a number is assigned.
    /// </summary>
    [Display(Name = "Número da Loja")]
    [Required(ErrorMessage = "Informe o número da loja.")]
    public string NumeroLoja { get; set; } = null!;

    /// <summary>
    /// Tipo, Status, RazaoSocial, Cep and Cnpj are plain auto-properties, so an empty string
    /// assigned to them stays "" instead of becoming null.
    /// </summary>
    public string Tipo { get; set; } = null!;
    public string Status { get; set; } = null!;

    public string RazaoSocial { get; set; } = null!;

    private string nomeFantasia = null!;
    public string NomeFantasia
    {
        get { return nomeFantasia; }
        // The ternary stores null for both null and "", so assigning "" and then reading returns
        // null. A string of spaces such as " " is not empty and is kept as given.
        set { nomeFantasia = string.IsNullOrEmpty(value) ? null! : value; }
    }

    /// <summary>
    /// Logo stays null until a byte array is assigned, and LogoType is not checked against it
    /// anywhere here.
    /// </summary>
    public byte[] Logo { get; set; } = null!;

    private string logoType = null!;
    public string LogoType
    {
        get { return logoType; }
        set { logoType = string.IsNullOrEmpty(value) ? null! : value; }
    }

    // Endereco
    private string endereco = null!;
    /// <summary>
    /// Endereco, Numero, Complemento and Bairro each apply the same empty-to-null rule in their own
    /// setter.
    /// </summary>
    public string Endereco
    {
        get { return endereco; }
        set { endereco = string.IsNullOrEmpty(value) ? null! : value; }
    }

    private string numero = null!;
    public string Numero
    {
        get { return numero; }
        set { numero = string.IsNullOrEmpty(value) ? null! : value; }
    }

    private string complemento = null!;
    public string Complemento
    {
        get { return complemento; }
        set { complemento = string.IsNullOrEmpty(value) ? null! : value; }
    }

    private string bairro = null!;
    public string Bairro
    {
        get { return bairro; }
        set { bairro = string.IsNullOrEmpty(value) ? null! : value; }
    }

    /// <summary>
    /// The three location ids are nullable, so a company can exist without a Municipio, Estado or
    /// Pais id.
    /// </summary>
    public int? MunicipioId { get; set; }
    public int? EstadoId { get; set; }
    public string Cep { get; set; } = null!;
    public int? PaisId { get; set; }

    // Identificacao
    public string Cnpj { get; set; } = null!;

    private string inscricaoEstadual = null!;
    public string InscricaoEstadual
    {
        get { return inscricaoEstadual; }
        set { inscricaoEstadual = string.IsNullOrEmpty(value) ? null! : value; }
    }

    private string contato = null!;
    /// <summary>
    /// The length must be 3 to 60. StringLengthAttribute treats null as valid, and this setter
    /// turns "" into null, so a blank Contato passes while "ab" fails.
    /// </summary>
    [Display(Name = "Contato")]
    [StringLength(60, ErrorMessage = "O {0} deve ter entre {2} e {1} caracteres.", MinimumLength = 3)]
    public string Contato
    {
        get { return contato; }
        set { contato = string.IsNullOrEmpty(value) ? null! : value; }
    }

    private string dDI = null!;
    /// <summary>
    /// DDI and DDD each accept 2 or 3 characters, or a blank value, since blank is stored as null.
    /// </summary>
    [Display(Name = "DDI")]
    [StringLength(3, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 2)]
    public string DDI
    {
        get { return dDI; }
        set { dDI = string.IsNullOrEmpty(value) ? null! : value; }
    }

    private string dDD = null!;
    [Display(Name = "DDD")]
    [StringLength(3, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 2)]
    public string DDD
    {
        get { return dDD; }
        set { dDD = string.IsNullOrEmpty(value) ? null! : value; }
    }

    private string telefone = null!;
    /// <summary>
    /// Telefone accepts 10 to 15 characters and Celular 11 to 15, so a 10-character value passes
    /// for Telefone but fails for Celular.
    /// </summary>
    [Display(Name = "Telefone")]
    [StringLength(15, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 10)]
    public string Telefone
    {
        get { return telefone; }
        set { telefone = string.IsNullOrEmpty(value) ? null! : value; }
    }

    private string celular = null!;
    [Display(Name = "Celular")]
    [StringLength(15, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 11)]
    public string Celular
    {
        get { return celular; }
        set { celular = string.IsNullOrEmpty(value) ? null! : value; }
    }

    private string eMail = null!;
    /// <summary>
    /// EMail has only a 50-character maximum. The attribute does not check the address format.
    /// </summary>
    [Display(Name = "E-Mail")]
    [StringLength(50, ErrorMessage = "O {0} deve ter no máximo {1} caracteres.")]
    public string EMail
    {
        get { return eMail; }
        set { eMail = string.IsNullOrEmpty(value) ? null! : value; }
    }


    private string site = null!;
    /// <summary>
    /// Because MinimumLength is 0, only the 50-character maximum is enforced.
    /// </summary>
    [Display(Name = "Site")]
    [StringLength(50, ErrorMessage = "O {0} deve ter no máximo {1} caracteres.", MinimumLength = 0)]
    public string Site
    {
        get { return site; }
        set { site = string.IsNullOrEmpty(value) ? null! : value; }
    }

    /// <summary>
    /// All three dates are nullable and are not set anywhere in this class.
    /// </summary>
    public DateTime? DataAbertura { get; set; }
    public DateTime? DataCadastro { get; set; }
    public DateTime? DataCancelamento { get; set; }

    private string observacao = null!;
    /// <summary>
    /// Observacao allows up to 255 characters with no minimum.
    /// </summary>
    [Display(Name = "Observação")]
    [StringLength(255, ErrorMessage = "O {0} deve ter no máximo {1} caracteres.")]
    public string Observacao
    {
        get { return observacao; }
        set { observacao = string.IsNullOrEmpty(value) ? null! : value; }
    }

    /// <summary>
    /// The single related objects start as null despite their non-nullable types and hold a value
    /// only after something assigns them.
    /// </summary>
    public virtual EmpresaKey EmpresaKey { get; set; } = null!;
    public virtual Municipio Municipio { get; set; } = null!;
    public virtual Estado Estado { get; set; } = null!;
    public virtual Pais Pais { get; set; } = null!;

    /// <summary>
    /// Every collection starts as an empty List, so a new Empresa can have items added without a
    /// null check.
    /// </summary>
    public virtual ICollection<ConnectionHub> ConnectionsHub { get; set; } = new List<ConnectionHub>();
    public virtual ICollection<ConsultoriaEmpresa> ConsultoriaEmpresas { get; set; } = new List<ConsultoriaEmpresa>();
    public virtual ICollection<DashboardAcao> DashboardAcoes { get; set; } = new List<DashboardAcao>();
    public virtual ICollection<DashboardConfiguracao> DashboardConfiguracoes { get; set; } = new List<DashboardConfiguracao>();
    public virtual ICollection<DemonstrativoGerencial> DemonstrativosGerencial { get; set; } = new List<DemonstrativoGerencial>();
    public virtual ICollection<DemonstrativoFinanceiro> DemonstrativosFinanceiro { get; set; } = new List<DemonstrativoFinanceiro>();
    public virtual ICollection<EntradaDado> EntradaDados { get; set; } = new List<EntradaDado>();
    public virtual ICollection<Feed> Feeds { get; set; } = new List<Feed>();
    public virtual ICollection<GrupoConta> GrupoContas { get; set; } = new List<GrupoConta>();
    public virtual ICollection<Indicador> Indicadores { get; set; } = new List<Indicador>();
    public virtual ICollection<Mercadologico> Mercadologicos { get; set; } = new List<Mercadologico>();
    public virtual ICollection<Orcamento> Orcamentos { get; set; } = new List<Orcamento>();
    public virtual ICollection<OcorrenciaTag> OcorrenciaTags { get; set; } = new List<OcorrenciaTag>();
    public virtual ICollection<PlanoConta> PlanoContas { get; set; } = new List<PlanoConta>();
    public virtual ICollection<Setting> Settings { get; set; } = new List<Setting>();
    public virtual ICollection<TimeLog> TimeLogs { get; set; } = new List<TimeLog>();
    public virtual ICollection<TimeLogConnection> TimeLogConnections { get; set; } = new List<TimeLogConnection>();
    public virtual ICollection<TimeLogHub> TimeLogHubs { get; set; } = new List<TimeLogHub>();
    public virtual ICollection<TipoEntrada> TipoEntradas { get; set; } = new List<TipoEntrada>();
    public virtual ICollection<TipoSaida> TipoSaidas { get; set; } = new List<TipoSaida>();
    public virtual ICollection<Usuario> Usuarios { get; set; } = new List<Usuario>();
    public virtual ICollection<UsuarioEmpresa> UsuarioEmpresas { get; set; } = new List<UsuarioEmpresa>();
    public virtual ICollection<GrupoUsuario> GrupoUsuarios { get; set; } = new List<GrupoUsuario>();
    public virtual ICollection<Notificacao> Notificacos { get; set; } = new List<Notificacao>();
    public virtual ICollection<Post> Posts { get; set; } = new List<Post>();
    public virtual ICollection<QuadroTarefa> QuadrosTarefas { get; set; } = new List<QuadroTarefa>();
    public virtual ICollection<Tarefa> Tarefas { get; set; } = new List<Tarefa>();
    public virtual ICollection<TarefaLoja> TarefasLojas { get; set; } = new List<TarefaLoja>();
    public virtual ICollection<TarefaUsuario> TarefasUsuarios { get; set; } = new List<TarefaUsuario>();
    public virtual ICollection<Gatilho> Gatilhos { get; set; } = new List<Gatilho>();
    public virtual ICollection<GatilhoLoja> GatilhosLojas { get; set; } = new List<GatilhoLoja>();

}
