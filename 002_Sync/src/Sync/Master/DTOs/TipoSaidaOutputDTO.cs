namespace Sync.Master.DTOs
{
    /// <summary>
    /// Exit type as read from public.tiposaida.
    /// </summary>
    public class TipoSaidaOutputDTO
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public int Id_SituacaoCadastro { get; set; }
        public bool AdicionaVenda { get; set; }
        public bool GeraReceber { get; set; }
    }
}
