namespace Sync.Master.DTOs
{
    /// <summary>
    /// A row for one logged transaction, with store, form and transaction type each given as an id
    /// and as text, a DataHora timestamp, and two long references.
    /// </summary>
    public class LogTransacaoDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public long Referencia { get; set; }
        public long Id_Referencia { get; set; }
        public int Id_Formulario { get; set; }
        public string Formulario { get; set; }
        public int Id_TipoTransacao { get; set; }
        public string TipoTransacao { get; set; }
        public DateTime DataHora { get; set; }
    }
}
