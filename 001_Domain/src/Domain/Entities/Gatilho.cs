/*
 * Describes one configurable rule for a company and store, with required Acao, Rotina, Informacao
 * and Condicao text, schedule fields kept as strings, a JobId and RecurringJob flag, and link
 * collections to stores, mercadologicos and users.
 */
namespace Pelrifen.Domain.Entities;

using System.ComponentModel.DataAnnotations;


public class Gatilho
{
    public int Id { get; set; }
    public int EmpresaId { get; set; }
    public int LojaId { get; set; }

    public long JobId { get; set; }

    /// <summary>
    /// Acao, Rotina, Informacao and Condicao have no initializer. Each is null on a new instance
    /// and fails Required until set.
    /// </summary>
    [Display(Name = "Ação")]
    [Required(ErrorMessage = "Informe uma Ação.")]
    public string Acao { get; set; }

    [Display(Name = "Rotina")]
    [Required(ErrorMessage = "Informe uma Rotina.")]
    public string Rotina { get; set; }

    [Display(Name = "Informação")]
    [Required(ErrorMessage = "Informe o Tipo de Informação.")]
    public string Informacao { get; set; }

    [Display(Name = "Condição")]
    [Required(ErrorMessage = "Informe uma Condição.")]
    public string Condicao { get; set; }

    public string Mensagem { get; set; } = null!;

    [Display(Name = "Status")]
    [Required(ErrorMessage = "Informe o Status.")]
    public string Status { get; set; } = "A";

    /// <summary>
    /// A new rule starts with DiaSemana, Mes and DiaMes set to "*" and Hora and Minuto set to "0".
    /// Agendado has no default and starts null.
    /// </summary>
    public string DiaSemana { get; set; } = "*";
    public string Mes { get; set; } = "*";
    public string DiaMes { get; set; } = "*";

    public string Hora { get; set; } = "0";
    public string Minuto { get; set; } = "0";

    public string Agendado { get; set; }
    public int Periodo { get; set; }
    public bool RecurringJob { get; set; }

    public virtual Empresa Empresa { get; set; } = null!;

    /// <summary>
    /// All three link collections start as empty Lists.
    /// </summary>
    public virtual ICollection<GatilhoLoja> GatilhoLojas { get; set; } = new List<GatilhoLoja>();
    public virtual ICollection<GatilhoMercadologico> GatilhoMercadologicos { get; set; } = new List<GatilhoMercadologico>();
    public virtual ICollection<GatilhoUsuario> GatilhoUsuarios { get; set; } = new List<GatilhoUsuario>();
}
