/*
 * Gathers a user's identity, photo id, profile, admin-access flag, optional company with its trade
 * name, environment, optional consultancy with its Consultoria navigation, and role and group link
 * collections.
 */
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos
{
    public class UsuarioTokenDTO
    {
        public int Id { get; set; }
        public Guid? FotoId { get; set; }
        public string Nome { get; set; }
        public string Login { get; set; }
        public EUsuarioPerfil Perfil { get; set; }
        public bool AcessoAdmin { get; set; }
        public int? EmpresaId { get; set; }
        public string NomeFantasia { get; set; }
        public string Ambiente { get; set; }
        public int? ConsultoriaId { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until set, even when ConsultoriaId has a value.
        /// </summary>
        public virtual Consultoria Consultoria { get; set; }
        /// <summary>
        /// Both link collections start as empty Lists, so enumerating them never hits null unless a
        /// setter assigns one.
        /// </summary>
        public virtual ICollection<UsuarioRole> UsuarioRoles { get; set; } = new List<UsuarioRole>();
        public virtual ICollection<UsuarioGrupo> UsuarioGrupos { get; set; } = new List<UsuarioGrupo>();
    }
}
