/*
 * Carries a user's data with DataAnnotations rules that a validator checks. Length caps apply to
 * several strings, and Login must be an e-mail address. Defaults mark a new instance as active,
 * and the collections start empty, not null, so callers can add links at once.
 */
using Pelrifen.Domain.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class UsuarioDTO
    {
        public int Id { get; set; }
        public Guid? FotoId { get; set; }

        [Display(Name = "Sds")]
        [StringLength(15, ErrorMessage = "A {0} deve ter no máximo {1} caracteres.")]
        public string? Sds { get; set; }

        [Display(Name = "Nome")]
        [Required(ErrorMessage = "Informe o nome do usuário.")]
        [StringLength(30, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres e no máximo {1}.", MinimumLength = 3)]
        public string Nome { get; set; } = null!;

        [Display(Name = "Login")]
        [Required(ErrorMessage = "Informe o login de acesso.")]
        [EmailAddress(ErrorMessage = "Formato do e-mail inválido.")]
        [StringLength(100, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 10)]
        public string Login { get; set; } = null!;

        [Display(Name = "Celular")]
        [StringLength(11, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 0)]
        public string? Celular { get; set; }
        public bool ReceberNotificacao { get; set; }
        public bool AcessoAdmin { get; set; }

        [Display(Name = "Perfil")]
        [Range(1, 6, ErrorMessage = "Informe o perfil.")]
        public int Perfil { get; set; }

        public int? EmpresaId { get; set; }
        public int? LojaId { get; set; }
        public int? ConsultoriaId { get; set; }
        public DateTime? DataInativo { get; set; }
        public string? Status { get; set; } = "A";
        /// <summary>
        /// Set at construction in local time, while LastUpdate below uses UTC.
        /// </summary>
        public DateTime DataAtivo { get; set; } = DateTime.Now;
        public DateTime? LastUpdate { get; set; } = DateTime.UtcNow;
        public virtual ICollection<UsuarioEmpresa> UsuarioEmpresas { get; set; } = new List<UsuarioEmpresa>();
        public virtual ICollection<UsuarioMercadologico> UsuarioMercadologicos { get; set; } = new List<UsuarioMercadologico>();
        public virtual ICollection<UsuarioRole> UsuarioRoles { get; set; } = new List<UsuarioRole>();
        public virtual ICollection<UsuarioGrupo> UsuarioGrupos { get; set; } = new List<UsuarioGrupo>();
    }
}
