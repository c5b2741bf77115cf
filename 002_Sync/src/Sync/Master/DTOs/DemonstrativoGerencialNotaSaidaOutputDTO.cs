/*
 * A per-store row for an exit note, with an exit-type id and its text, an int NumeroNota,
 * DataSaida and a decimal ValorTotal.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoGerencialNotaSaidaOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        /// <summary>
        /// Nullable, so a note with no supplier recipient leaves this null.
        /// </summary>
        public int? Id_FornecedorDestinatario { get; set; }
        public string RazaoSocial { get; set; }
        public int Id_TipoSaida { get; set; }
        public string Descricao { get; set; }
        public int NumeroNota { get; set; }
        public DateTime DataSaida { get; set; }
        public decimal ValorTotal { get; set; }
    }
}
