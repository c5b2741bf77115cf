namespace Sync.Master.DTOs
{
    /// <summary>
    /// A reduced form of LogTransacaoDTO that keeps the form and type as text without their ids and
    /// adds a Nome field that the full row lacks.
    /// </summary>
    public class LogTransacaoOutputDTO
    {
        public int Id_Loja { get; set; }
        public long Referencia { get; set; }
        public string Formulario { get; set; }
        public string TipoTransacao { get; set; }
        public DateTime DataHora { get; set; }
        public string Nome { get; set; }
    }
}
