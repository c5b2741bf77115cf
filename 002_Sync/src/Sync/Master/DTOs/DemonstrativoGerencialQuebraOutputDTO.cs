/*
 * A per-store row holding Descricao, Data and a decimal ValorTotal; it has exactly the same fields
 * as the perda row.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoGerencialQuebraOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public string Descricao { get; set; }
        public DateTime Data { get; set; }
        public decimal ValorTotal { get; set; }
    }
}
