/*
 * A user notification with sender details, a derived picture path and a viewed flag taken from the
 * view timestamp.
 */
using System.ComponentModel.DataAnnotations;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Dtos
{
    public class NotificacaoDTO
    {
        public long Id { get; set; }

        public int? EmpresaId { get; set; }

        public int? LojaId { get; set; }

        public int UsuarioId { get; set; }

        public string UsuarioFotoId { get; set; }

        public string UsuarioNome { get; set; }

        /// <summary>
        /// A null or empty FotoId gives the default avatar. Otherwise UrlStorage is joined with no
        /// separator added, so "store/" and "abc" give "store/images/abc".
        /// </summary>
        public string UsuarioPicture { get => string.IsNullOrEmpty(UsuarioFotoId) ?
                                            "img/profile_avatar_96.png" :
                                            $"{UrlStorage}images/{UsuarioFotoId}"; }
        public string UrlStorage { get; set; }

        public DateTime DataHora { get; set; }

        public string Origem { get; set; }

        public string Mensagem { get; set; }

        public DateTime? DataHoraVisualizado { get; set; }

        /// <summary>
        /// True exactly when a view time is present.
        /// </summary>
        public bool Visualizado { get => DataHoraVisualizado.HasValue ? true : false; }

        public NotificacaoUsuario? NotificacaoUsuario { get; set; }
    }
}
