namespace Pelrifen.Domain.Enums
{
    /// <summary>
    /// Despesa is 0, so a default value reads as Despesa.
    /// </summary>
    public enum ETipoPagamento
    {
        Despesa = 0,
        Entrada = 1,
        // Spellings the Sync repositories use.
        PAGARFORNECEDOR = Entrada,
        PAGAROUTRASDESPESAS = Despesa
    }
}
