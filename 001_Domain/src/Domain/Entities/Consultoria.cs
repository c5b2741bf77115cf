/*
 * Holds a consultancy's registration data, its logo as raw bytes with a separate type string, and
 * its linked companies and users. Address and contact setters turn empty strings into null, and a
 * new instance starts with empty collections, status "A", country id 1058 and the construction
 * time as its registration date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities
{
    public class Consultoria
    {
        private string endereco;
        private string numero;
        private string complemento;
        private string bairro;
        private string contato;

        public Consultoria()
        {
            ConsultoriaEmpresas = new HashSet<ConsultoriaEmpresa>();
            Usuarios = new HashSet<Usuario>();            
        }

        public int Id { get; set; }

        [Display(Name = "Razão Social")]
        [Required(ErrorMessage = "Informe a razão social.")]
        [StringLength(60, MinimumLength = 3, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.")]
        public string RazaoSocial { get; set; }

        [Display(Name = "Nome Fantasia")]
        [Required(ErrorMessage = "Informe o nome fantasia.")]
        [StringLength(30, MinimumLength = 3, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.")]
        public string NomeFantasia { get; set; }

        public byte[] Logo { get; set; }        

        public string LogoType { get; set; }

        /// <summary>
        /// This setter and the next three store "" as null, so blank input is kept as a missing
        /// value rather than an empty string.
        /// </summary>
        public string Endereco { get => endereco; set => endereco = string.IsNullOrEmpty(value) ? null : value; }

        public string Numero { get => numero; set => numero = string.IsNullOrEmpty(value) ? null : value; }

        public string Complemento { get => complemento; set => complemento = string.IsNullOrEmpty(value) ? null : value; }

        /// <summary>
        /// StringLengthAttribute treats null as valid, so since the setter turns "" into null, a
        /// blank Bairro passes validation while one or two characters fail the minimum of 3.
        /// </summary>
        [Display(Name = "Bairro")]
        [StringLength(60, MinimumLength = 3, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.")]
        public string Bairro { get => bairro; set => bairro = string.IsNullOrEmpty(value) ? null : value; }

        public int? MunicipioId { get; set; }
        public int? EstadoId { get; set; }
        public string Cep { get; set; }
        public string Cnpj { get; set; }

        /// <summary>
        /// The same holds for Contato: blank passes, while 1 or 2 characters, or more than 60, are
        /// rejected.
        /// </summary>
        [Display(Name = "Contato")]
        [StringLength(60, MinimumLength = 3, ErrorMessage = "O {0} deve ter entre {2} e {1} caracteres.")]
        public string Contato { get => contato; set => contato = string.IsNullOrEmpty(value) ? null : value; }

        public string Telefone { get; set; }
        public string Celular { get; set; }
        public string EMail { get; set; }
        public string Site { get; set; }
        public int? PaisId { get; set; } = 1058;
        public string Status { get; set; } = "A";
        /// <summary>
        /// Read from the local clock (DateTime.Now) each time an instance is constructed.
        /// </summary>
        public DateTime? DataCadastro { get; set; } = DateTime.Now;
        public virtual Estado Estado { get; set; }
        public virtual Municipio Municipio { get; set; }
        public virtual Pais Pais { get; set; }
        public virtual ICollection<ConsultoriaEmpresa> ConsultoriaEmpresas { get; set; }
        public virtual ICollection<Usuario> Usuarios { get; set; }
        
    }
}
