namespace Sync.Master.DTOs
{
    /// <summary>
    /// One item of an entry note, linked by a long Id_NotaEntrada, with product, quantity, pack
    /// size, unit and total values, and the current and previous cost with tax.
    /// </summary>
    public class NotaEntradaItemOutputDTO
    {
        public long Id { get; set; }
        public long Id_NotaEntrada { get; set; }
        public int Id_Produto { get; set; }
        public decimal Quantidade { get; set; }
        public int QtdEmbalagem { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorTotal { get; set; }
        public decimal ValorTotalFinal { get; set; }
        public decimal CustoComImposto { get; set; }
        public decimal CustoComImpostoAnterior { get; set; }
        public int Id_TipoEntrada { get; set; }
    }
}
