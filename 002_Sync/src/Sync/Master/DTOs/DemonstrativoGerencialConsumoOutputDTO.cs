/*
 * A per-store row for one dated, described total, held as a single decimal ValorTotal.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoGerencialConsumoOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public DateTime Data { get; set; }
        public string Descricao { get; set; }
        public decimal ValorTotal { get; set; }
    }
}
