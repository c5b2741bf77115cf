/*
 * Provides fixed option lists for user status and user profile, each built anew on every call.
 * Status entries carry a string code in Id, while profile entries carry a number in IId instead.
 * Each list therefore fills only one of the two keys and leaves the other at its default.
 */
#nullable disable
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    public class UsuarioAuxiliaryData
    {
        /// <summary>
        /// Set only by Perfil, to 1 through 6; the status lists leave it at 0.
        /// </summary>
        public int IId { get; set; }
        /// <summary>
        /// Set only by the status lists; Perfil entries leave it null.
        /// </summary>
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string Image { get; set; }

        public static List<UsuarioAuxiliaryData> Status() => new List<UsuarioAuxiliaryData> {
            new UsuarioAuxiliaryData{ Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo"},
            new UsuarioAuxiliaryData{ Id = "B", Descricao = "Bloqueado", Image = "icon-grid-status-bloqueado"}
        };

        /// <summary>
        /// Adds an entry whose Id, A,B, joins both status codes with a comma and is labelled Ambos.
        /// </summary>
        public static List<UsuarioAuxiliaryData> StatusAll() => new List<UsuarioAuxiliaryData> {
            new UsuarioAuxiliaryData{ Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo"},
            new UsuarioAuxiliaryData{ Id = "B", Descricao = "Bloqueado", Image = "icon-grid-status-bloqueado"},
            new UsuarioAuxiliaryData{ Id = "A,B", Descricao = "Ambos", Image = "icon-grid-status-todos"}
        };

        /// <summary>
        /// Profiles numbered 1 to 6, ending with Outros.
        /// </summary>
        public static List<UsuarioAuxiliaryData> Perfil() => new List<UsuarioAuxiliaryData> {
            new UsuarioAuxiliaryData{ IId = 1, Descricao = "Diretor", Image = "icon-grid-perfil-diretor"},
            new UsuarioAuxiliaryData{ IId = 2, Descricao = "Gerente", Image = "icon-grid-perfil-gerente"},
            new UsuarioAuxiliaryData{ IId = 3, Descricao = "Supervisor", Image = "icon-grid-perfil-supervisor"},
            new UsuarioAuxiliaryData{ IId = 4, Descricao = "Financeiro", Image = "icon-grid-perfil-financeiro"},
            new UsuarioAuxiliaryData{ IId = 5, Descricao = "Comprador", Image = "icon-grid-perfil-comprador"},
            new UsuarioAuxiliaryData{ IId = 6, Descricao = "Outros", Image = "icon-grid-perfil-outros"}
        };
    }
}
