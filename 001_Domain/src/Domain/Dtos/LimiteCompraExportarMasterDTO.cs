/*
 * One export row for a Mercadologico at a given Nivel, with its five optional level ids and its
 * purchase-limit balances.
 */
namespace Pelrifen.Domain.Dtos;

public class LimiteCompraExportarMasterDTO
{
    public int? LojaId { get; set; }
    public int MercadologicoId { get; set; }
    public int? Mercadologico1 { get; set; }
    public int? Mercadologico2 { get; set; }
    public int? Mercadologico3 { get; set; }
    public int? Mercadologico4 { get; set; }
    public int? Mercadologico5 { get; set; }
    public int Nivel { get; set; }
    public string Descricao { get; set; } = default!;
    public decimal SaldoCompraMesAnterior { get; set; }
    public decimal SaldoCompraAnterior { get; set; }
    public decimal ValorAjusteLimiteCompra { get; set; }
    public decimal ValorLimite { get; set; }
    private decimal valorLimiteIdeal;
    public decimal ValorLimiteIdeal 
    { 
        // Negative ideal limits read as 0 while the raw value stays stored: setting -25 reads 0,
        // and setting 40 reads 40.
        get => valorLimiteIdeal < 0 ? 0 : valorLimiteIdeal;
        set => valorLimiteIdeal = value;
    }
}
