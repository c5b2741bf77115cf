namespace Pelrifen.Domain.Enums
{
    /// <summary>
    /// Date bases: Emissao is 0, Vencimento 1, Pagamento 2.
    /// </summary>
    public enum ETipoData
    {
        Emissao = 0,
        Vencimento = 1,
        Pagamento = 2,
        // Spellings the Sync repositories use.
        VENCIMENTO = Vencimento,
        DataVencimento = Vencimento
    }
}
