using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos;
/// <summary>
/// Purchase-limit output row; unlike LimiteCompraEditarDTO, the ideal limit here already includes
/// the manual adjustment.
/// </summary>
public class LimiteCompraOutputDTO
{
    public int? LojaId { get; set; }
    public string NumeroLoja { get; set; }
    public int? Item { get; set; }
    public int? CompradorId { get; set; }
    public string Comprador { get; set; }
    public int? MercadologicoId { get; set; }
    public string Mercadologico { get; set; }
    public decimal RealizadoValorCompra { get; set; }
    public decimal ValorAjusteLimiteCompra { get; set; }
    public decimal SaldoCompraMesAnterior { get; set; }
    public decimal SaldoCompraMes { get; set; }
    private decimal saldoCompra; // Campo privado para armazenar o valor
    public decimal SaldoCompra
    {
        get
        {
            // Proriedade substitui-se pelos campos SaldoCompraMesAnterior e SaldoCompraMes.
            return SaldoCompraMesAnterior + SaldoCompraMes;
        }
        set
        {
            saldoCompra = value; // Define o valor do campo, se necessário
        }
    }
    public decimal ValorLimitePeriodo { get; set; }
    private decimal valorLimiteIdeal; // Campo privado para armazenar o valor
    public decimal ValorLimiteIdeal
    {
        get
        {
            // Calcula o valor dinamicamente
            return SaldoCompraMesAnterior + SaldoCompraMes + ValorLimitePeriodo + ValorAjusteLimiteCompra;
        }
        set
        {
            valorLimiteIdeal = value; // Define o valor do campo, se necessário
        }
    }
}
