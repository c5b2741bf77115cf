namespace Sync.Master.DTOs
{
    /// <summary>
    /// A mutable store record with a supplier link, status, names, address parts, nullable location
    /// ids, numeric Cep and Cnpj, text contact fields and an optional DataCadastro.
    /// </summary>
    public class LojaOutputDTO
    {
        public int Id { get; set; }
        public int Id_Fornecedor { get; set; }
        public int Id_SituacaoCadastro { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        public string Endereco { get; set; }
        public string Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public int? Id_Municipio { get; set; }
        public int? Id_Estado { get; set; }
        public int Cep { get; set; }
        public int? Id_Pais { get; set; }
        /// <summary>
        /// Stored as a long, so a Cnpj with leading zeros loses them and no formatting is kept.
        /// </summary>
        public long Cnpj { get; set; }
        public string InscricaoEstadual { get; set; }
        public string Telefone { get; set; }
        public DateTime? DataCadastro { get; set; }
        public string Observacao { get; set; }
    }
}
