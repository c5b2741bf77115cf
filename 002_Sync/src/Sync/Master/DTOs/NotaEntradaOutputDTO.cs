namespace Sync.Master.DTOs
{
    /// <summary>
    /// An entry note header whose long Id matches the type of the item rows' Id_NotaEntrada, plus
    /// the note number, supplier, dates and ValorTotal.
    /// </summary>
    public class NotaEntradaOutputDTO
    {
        public long Id { get; set; }
        public int Id_Loja { get; set; }
        public int NumeroNota { get; set; }
        public int Id_Fornecedor { get; set; }
        public DateTime DataEntrada { get; set; }
        public DateTime DataEmissao { get; set; }
        public decimal ValorTotal { get; set; }
    }
}
