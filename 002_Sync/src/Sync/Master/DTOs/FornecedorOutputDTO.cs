namespace Sync.Master.DTOs
{
    /// <summary>
    /// Holds a supplier's names and registration status; Id_Municipio and Id_Estado are nullable so
    /// that either location can be absent.
    /// </summary>
    public class FornecedorOutputDTO
    {
        public int Id { get; set; }
        public int Id_SituacaoCadastro { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        public int? Id_Municipio { get; set; }
        public int? Id_Estado { get; set; }
    }
}
