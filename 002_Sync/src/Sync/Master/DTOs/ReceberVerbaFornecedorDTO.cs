namespace Sync.Master.DTOs
{
    /// <summary>
    /// Supplier rebate (verba) receivable value per supplier.
    /// </summary>
    public class ReceberVerbaFornecedorDTO
    {
        public int FornecedorId { get; set; }
        public decimal Valor { get; set; }
        public int Id_Loja { get; set; }
        public string LojaApelido { get; set; }
        public string Fin_CodigoTipoConta { get; set; }
    }
}
