/*
 * A per-store row holding one described, dated decimal ValorTotal; it has the same fields as the
 * quebra row.
 */
namespace Sync.Master.DTOs
{
    public class DemonstrativoGerencialPerdaOutputDTO
    {
        public int Id { get; set; }
        public int Id_Loja { get; set; }
        public string Descricao { get; set; }
        public DateTime Data { get; set; }
        public decimal ValorTotal { get; set; }
    }
}
