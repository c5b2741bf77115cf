namespace Sync.Master.DTOs
{
    /// <summary>
    /// A per-store row tied to a supplier, with DataEmissao, Observacao and decimal Valor,
    /// abatement and net amounts; unlike the financial verba row it has no surcharge field.
    /// </summary>
    public class DemonstrativoGerencialRecebimentoVerbaOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Fornecedor { get; set; }
        public string RazaoSocial { get; set; }
        public DateTime DataEmissao { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorLiquido { get; set; }
        public string Observacao { get; set; }
    }
}
