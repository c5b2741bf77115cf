/*
 * Represents a category node up to five levels deep, with one number per level and three decimal
 * KPI values. A read-only MercadologicoId string is built from the filled levels each time it is
 * read. It also holds collections of monitoring rows and user and Gatilho links.
 */
namespace Pelrifen.Domain.Entities;

using System.ComponentModel.DataAnnotations;

public class Mercadologico
{
    public Mercadologico()
    {
        Monitoramentos = new HashSet<Monitoramento>();
        UsuarioMercadologicos = new HashSet<UsuarioMercadologico>();
    }

    public int EmpresaId { get; set; }
    public int Id { get; set; }
    public int? LojaId { get; set; } = 0;
    /// <summary>
    /// Each level number is nullable. A level that is null formats as an empty segment in
    /// MercadologicoId.
    /// </summary>
    public int? Mercadologico1 { get; set; }
    public int? Mercadologico2 { get; set; }
    public int? Mercadologico3 { get; set; }
    public int? Mercadologico4 { get; set; }
    public int? Mercadologico5 { get; set; }
    public string Status { get; set; }


    /// <summary>
    /// The Range attribute limits Nivel to 1 through 5. A new instance has Nivel 0 until set.
    /// </summary>
    [Display(Name = "Nível")]
    [Required(ErrorMessage = "Informe o Nível.")]
    [Range(1, 5, ErrorMessage = "O {0} deve estar entre {2} e {1}.")]
    public int Nivel { get; set; }

    [Display(Name = "Descrição")]
    [Required(ErrorMessage = "Informe a Descrição.")]
    [StringLength(35, ErrorMessage = "A {0} deve ter entre {2} e {1} caracteres.", MinimumLength = 1)]
    public string Descricao { get; set; }
    /// <summary>
    /// The KPI values default to 0 and are not used by MercadologicoId.
    /// </summary>
    public decimal PerdaKPI { get; set; }
    public decimal QuebraKPI { get; set; }
    public decimal ConsumoKPI { get; set; }
    /// <summary>
    /// The switch joins the first Nivel level numbers with dots, each padded to three digits by d3.
    /// For example, Nivel 3 with 1, 20 and 305 gives "001.020.305". Nivel 2 with a null second
    /// level gives "001.". Numbers above 999 print in full. Any Nivel outside 1–5, including the
    /// default 0, returns the fixed text "Mercadológico (0)".
    /// </summary>
    public string MercadologicoId => Nivel switch
    {
        1 => $"{Mercadologico1:d3}",
        2 => $"{Mercadologico1:d3}.{Mercadologico2:d3}",
        3 => $"{Mercadologico1:d3}.{Mercadologico2:d3}.{Mercadologico3:d3}",
        4 => $"{Mercadologico1:d3}.{Mercadologico2:d3}.{Mercadologico3:d3}.{Mercadologico4:d3}",
        5 => $"{Mercadologico1:d3}.{Mercadologico2:d3}.{Mercadologico3:d3}.{Mercadologico4:d3}.{Mercadologico5:d3}",
        _ => "Mercadológico (0)",
    };


    public virtual Empresa Empresa { get; set; } = null!;
    /// <summary>
    /// The null! initializers run before the constructor body, which then replaces Monitoramentos
    /// and UsuarioMercadologicos with empty HashSets. GatilhoMercadologicos is never replaced and
    /// stays null.
    /// </summary>
    public virtual ICollection<Monitoramento> Monitoramentos { get; set; } = null!;
    public virtual ICollection<UsuarioMercadologico> UsuarioMercadologicos { get; set; } = null!;
    public virtual ICollection<GatilhoMercadologico> GatilhoMercadologicos { get; set; } = null!;


}
