namespace Sync.Master.DTOs
{
    /// <summary>
    /// A row with only a supplier, an emission date and a decimal Valor; it has no Id and no
    /// Id_Loja.
    /// </summary>
    public class DemonstrativoGerencialRecebimentoContratoOutputDTO
    {
        public int Id_Fornecedor { get; set; }
        public string RazaoSocial { get; set; }
        public DateTime DataEmissao { get; set; }
        public decimal Valor { get; set; }
    }
}
