namespace Sync.Master.DTOs
{
    /// <summary>
    /// Entry type as read from public.tipoentrada.
    /// </summary>
    public class TipoEntradaOutputDTO
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public int Id_SituacaoCadastro { get; set; }
        public bool ContabilizaPelrifen { get; set; }
    }
}
