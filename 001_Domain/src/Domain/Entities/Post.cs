/*
 * A feed post by a user, optionally scoped to a company and store, with comments, reactions, feed
 * entries and an optional linked task.
 */
using Pelrifen.Domain.Utils;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities
{
    public partial class Post
    {
        /// <summary>
        /// Each new instance takes its id from GlobalID.Next() when it is constructed, so the id is
        /// known before the post is saved.
        /// </summary>
        public long Id { get; set; } = GlobalID.Next();

        public int? EmpresaId { get; set; }
        public int? LojaId { get; set; }
        public int UsuarioId { get; set; }

        /// <summary>
        /// New posts start with these sharing, type and status codes.
        /// </summary>
        public string Compartilhado { get; set; } = "T";
        public string Tipo { get; set; } = "AS";
        public DateTime DataHora { get; set; }
        public string Status { get; set; } = "P";

        [Display(Name = "Descrição")]
        [Required(ErrorMessage = "Informe uma descrição.")]
        public string Descricao { get; set; }
        public bool AcaoExecutada { get; set; }

        // Relacionamento com as tabelas
        public virtual Empresa Empresa { get; set; }
        public virtual Tarefa? Tarefa { get; set; }
        public virtual Usuario Usuario { get; set; }
        public virtual ICollection<Feed> Feeds { get; set; } = [];
        public virtual ICollection<PostComentario> PostsComentarios { get; set; } = [];
        public virtual ICollection<PostReacao> PostsReacoes { get; set; } = [];
    }
}
