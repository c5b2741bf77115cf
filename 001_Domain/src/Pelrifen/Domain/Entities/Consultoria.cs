/*
 * Describes a Consultoria with validated name fields, address and contact data, and links to the
 * companies and users attached to it. Most optional text setters turn empty input into null. The
 * constructor fills both collections, and status, country and registration date have defaults.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Entities;

public class Consultoria
{
 public Consultoria()
 {
  // Both collections start empty, so callers can add links without a null check.
  ConsultoriaEmpresas = new HashSet<ConsultoriaEmpresa>();
  Usuarios = new HashSet<Usuario>();
 }

 public int Id { get; set; }

 [Display(Name = "Razão Social")]
 [Required(ErrorMessage = "Informe a razão social.")]
 [StringLength(60, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 3)]
 public string RazaoSocial { get; set; }

 [Display(Name = "Nome Fantasia")]
 [Required(ErrorMessage = "Informe o nome fantasia.")]
 [StringLength(30, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 3)]
 public string NomeFantasia { get; set; }
 public byte[] Logo { get; set; }
 public string LogoType { get; set; } 

 private string endereco;
 public string Endereco
 {
  get => endereco;
  // Empty text is stored as null, so empty and absent address parts read back the same. Numero,
  // Complemento, Bairro and Contato follow the same rule.
  set => endereco = string.IsNullOrEmpty(value) ? null : value;
 }

 private string numero;
 public string Numero
 {
  get => numero;
  set => numero = string.IsNullOrEmpty(value) ? null : value;
 }

 private string complemento;
 public string Complemento
 {
  get => complemento;
  set => complemento = string.IsNullOrEmpty(value) ? null : value;
 }

 private string bairro;

 /// <summary>
 /// StringLength lets null through, and the setter turns empty input into null. The 3-character
 /// minimum therefore applies only to non-empty values, so a one-letter value still fails.
 /// </summary>
 [Display(Name = "Bairro")]
 [StringLength(60, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 3)]
 public string Bairro
 {
  get => bairro;
  set => bairro = string.IsNullOrEmpty(value) ? null : value;
 }

 public int? MunicipioId { get; set; }
 public int? EstadoId { get; set; }

 public string Cep { get; set; }
 public string Cnpj { get; set; }

 private string contato;

 [Display(Name = "Contato")]
 [StringLength(60, ErrorMessage = "O {0} deve ter entre {2} e {1} caracteres.", MinimumLength = 3)]
 public string Contato
 {
  get => contato;
  set => contato = string.IsNullOrEmpty(value) ? null : value;
 }
 public string Telefone { get; set; }
 public string Celular { get; set; }
 public string EMail { get; set; }
 public string Site { get; set; }

 /// <summary>
 /// Defaults applied on construction are Status "A", PaisId 1058, and DataCadastro set to the local
 /// time at which the object is created.
 /// </summary>
 public string Status { get; set; } = "A";
 public int? PaisId { get; set; } = 1058;
 public DateTime? DataCadastro { get; set; } = DateTime.Now;

 public virtual Estado Estado { get; set; }
 public virtual Municipio Municipio { get; set; }
 public virtual Pais Pais { get; set; }
 public virtual ICollection<ConsultoriaEmpresa> ConsultoriaEmpresas { get; set; }
 public virtual ICollection<Usuario> Usuarios { get; set; }
}
