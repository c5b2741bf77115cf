namespace Sync.Master.DTOs
{
    /// <summary>
    /// Holds an Id, an Id_SituacaoCadastro and a Descricao.
    /// </summary>
    public class FamiliaProdutoOutputDTO
    {
        public int Id { get; set; }
        public int Id_SituacaoCadastro { get; set; }
        public string Descricao { get; set; }
    }
}
