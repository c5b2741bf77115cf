namespace Pelrifen.Domain.Dtos.Analytics;

/// <summary>
/// Internal-use block of the Metas dashboard: total value, per product and reason, per store.
/// </summary>
public class MetasConsumoDTO
{
    public decimal Valor { get; set; }
    public List<AnaliseLojaDTO> ConsumoLojas { get; set; }
    public List<EstoqueConsumoGrupoDTO> ListaProduto { get; set; }
    public List<AnaliseLojaDTO> ListaLoja { get; set; }
}

public class EstoqueConsumoGrupoDTO
{
    public int ProdutoId { get; set; }
    public int MercadologicoId { get; set; }
    public decimal Valor { get; set; }
    public string Motivo { get; set; }
    public List<EstoqueConsumoTipoMotivoDTO> Motivos { get; set; }
}

public class EstoqueConsumoTipoMotivoDTO
{
    public decimal Quantidade { get; set; }
    public decimal Valor { get; set; }
    public string Motivo { get; set; }
}
