/*
 * Returns a user's status, profile, Sds, name, login, optional phone, notification choice,
 * optional company and consultancy ids, and the DataAtivo date. It has no password fields.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos
{
    public class UsuarioOutputDTO
    {
        public int Id { get; set; }
        public string Status { get; set; }
        public EUsuarioPerfil Perfil { get; set; }
        public string Sds { get; set; }
        public string Nome { get; set; }
        public string Login { get; set; }
        public string? Celular { get; set; }
        public bool ReceberNotificacao { get; set; }
        /// <summary>
        /// Both ids are nullable, so a user tied to neither a company nor a consultancy carries
        /// null for each.
        /// </summary>
        public int? EmpresaId { get; set; }
        public int? ConsultoriaId { get; set; }
        public DateTime DataAtivo { get; set; }
    }
}
