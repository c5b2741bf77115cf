/*
 * A per-store row for an entry note, with supplier and entry-type ids and their text, an int
 * NumeroNota, DataEntrada and a decimal ValorTotal.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoGerencialNotaEntradaOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public int Id_Fornecedor { get; set; }
        public string RazaoSocial { get; set; }
        public int Id_TipoEntrada { get; set; }
        public string Descricao { get; set; }
        public int NumeroNota { get; set; }
        public DateTime DataEntrada { get; set; }
        public decimal ValorTotal { get; set; }
    }
}
