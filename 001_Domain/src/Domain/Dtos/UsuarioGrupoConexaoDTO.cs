/*
 * Carries a user's id, profile, photo id, name and group for display. Every text member is
 * nullable, so missing data stays null.
 */
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Dtos
{
    public class UsuarioGrupoConexaoDTO
    {
        public int Id { get; set; }
        public EUsuarioPerfil Perfil { get; set; }
        public string? FotoId { get; set; }
        public string? Nome { get; set; }
        public string? Grupo { get; set; }
    }
}
