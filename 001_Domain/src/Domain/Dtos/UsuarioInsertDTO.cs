/*
 * Input model for creating a user, checked by data-annotation attributes. The name, an e-mail
 * login and a password are required, and a matching confirmation is also required. Each text field
 * has a length limit, and the profile must fall in a range. It also has a default status and four
 * association collections. Each collection starts empty, so links can be added before the entity
 * is built.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Dtos
{
    public class UsuarioInsertDTO
    {
        /// <summary>
        /// Nullable, so a user can be created without a photo.
        /// </summary>
        public Guid? FotoId { get; set; }
        [Display(Name = "Sds")]
        [StringLength(15, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
        public string? Sds { get; set; }
        [Display(Name = "Nome")]
        [Required(ErrorMessage = "Informe o nome do usuário.")]
        [StringLength(30, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 3)]
        public string Nome { get; set; }
        [Display(Name = "Login")]
        [Required(ErrorMessage = "Informe o login de acesso.")]
        [EmailAddress(ErrorMessage = "Formato do e-mail inválido.")]
        [StringLength(100, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 10)]
        public string Login { get; set; }
        [Display(Name = "Senha")]
        [Required(ErrorMessage = "Informe uma senha.")]
        [DataType(DataType.Password)]
        [StringLength(32, ErrorMessage = "A {0} deve ter no mínimo {2} caracteres.", MinimumLength = 6)]
        public string Senha { get; set; }
        /// <summary>
        /// NotMapped keeps this property out of the Entity Framework mapping. Compare checks it
        /// against Senha, so a pair like abc123 and abc124 fails with the mismatch message.
        /// </summary>
        [NotMapped]
        [Required(ErrorMessage = "Informe a senha novamente.")]
        [StringLength(32, ErrorMessage = "A Senha deve ter no mínimo {2} caracteres.", MinimumLength = 6)]
        [DataType(DataType.Password)]
        [Compare("Senha", ErrorMessage = "As Senhas não conferem.")]
        public string ConfirmaSenha { get; set; }
        [Display(Name = "Celular")]
        [StringLength(11, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 0)]
        public string? Celular { get; set; }
        public bool ReceberNotificacao { get; set; }
        [Display(Name = "Perfil")]
        [Range(1, 6, ErrorMessage = "Informe o perfil.")]
        public int Perfil { get; set; }
        /// <summary>
        /// Defaults to A when the caller supplies no status.
        /// </summary>
        public string Status { get; set; } = "A";
        /// <summary>
        /// Each of the four collections starts as an empty List rather than null.
        /// </summary>
        public virtual ICollection<UsuarioEmpresa> UsuarioEmpresas { get; set; } = new List<UsuarioEmpresa>();
        public virtual ICollection<UsuarioMercadologico> UsuarioMercadologicos { get; set; } = new List<UsuarioMercadologico>();
        public virtual ICollection<UsuarioRole> UsuarioRoles { get; set; } = new List<UsuarioRole>();
        public virtual ICollection<UsuarioGrupo> UsuarioGrupos { get; set; } = new List<UsuarioGrupo>();
    }
}
