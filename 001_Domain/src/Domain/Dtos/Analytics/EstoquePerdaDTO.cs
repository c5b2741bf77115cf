/*
 * Plain data for the losses of each product. EstoquePerdaDTO holds a product, its supplier and a
 * total Valor, and Motivos nests that loss split by type and reason. EstoquePerdaMotivoDTO holds a
 * value per reason only.
 */
namespace Pelrifen.Domain.Dtos.Analytics;

/// <summary>
/// Loss value of a product, with its supplier and its reasons.
/// </summary>
public class EstoquePerdaDTO
{
    public int ProdutoId { get; set; }
    public string DescricaoProduto { get; set; }
    public int FornecedorCodigo { get; set; }
    public string FornecedorNome { get; set; }
    public string Tipo { get; set; }
    public string Motivo { get; set; }
    public decimal Valor { get; set; }
    /// <summary>
    /// Each entry carries its own Tipo, Motivo and Valor. The parent's Tipo and Motivo stand beside
    /// this list, so a product with several reasons can keep each one here.
    /// </summary>
    public List<EstoquePerdaTipoMotivoDTO> Motivos { get; set; }
}

public class EstoquePerdaTipoMotivoDTO
{
    public string Tipo { get; set; }
    public string Motivo { get; set; }
    public decimal Valor { get; set; }
}

public class EstoquePerdaMotivoDTO
{
    public string Motivo { get; set; }
    public decimal Valor { get; set; }
}
