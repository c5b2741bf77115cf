/*
 * Holds LojaId, Id, an Enviar flag, a Registro number and optional DataHora, Descricao and Status
 * as plain settable properties with no logic of their own.
 */
namespace Sync.Master.DTOs
{
    public class AssistenteEspelhoDadoLogDTO
    {
        public int LojaId { get; set; }
        public int Id { get; set; }
        public bool Enviar { get; set; }
        public DateTime? DataHora { get; set; }
        public string? Descricao { get; set; }
        public int Registro { get; set; }
        public string? Status { get; set; }
    }
}
