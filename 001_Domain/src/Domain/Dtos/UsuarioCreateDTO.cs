/*
 * Declares the sign-up fields with validation attributes. These rules are only checked when a
 * validator such as model binding or Validator runs. In the messages, {0} is the display name and
 * {2} is the minimum length.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Pelrifen.Domain.Dtos;

public class UsuarioCreateDTO
{
    [Display(Name = "CNPJ")]
    [Required(ErrorMessage = "Informe o CNPJ.")]
    public string Cnpj { get; set; }
 
    /// <summary>
    /// Nome must be 3 to 30 characters, so a 2-character name fails with "O Nome do Usuário deve
    /// ter no mínimo 3 caracteres."
    /// </summary>
    [Display(Name = "Nome do Usuário")]
    [Required(ErrorMessage = "Informe o nome do usuário.")]
    [StringLength(30, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 3)]
    public string Nome { get; set; }
 
    /// <summary>
    /// Login must be a valid email address of 10 to 100 characters.
    /// </summary>
    [Display(Name = "Login")]
    [Required(ErrorMessage = "Informe o login de acesso.")]
    [EmailAddress(ErrorMessage = "Formato do e-mail inválido.")]
    [StringLength(100, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 10)]
    public string Login { get; set; }
    
    /// <summary>
    /// Senha must be 6 to 32 characters.
    /// </summary>
    [Display(Name = "Senha")]
    [Required(ErrorMessage = "Informe uma senha.")]
    [DataType(DataType.Password)]
    [StringLength(32, ErrorMessage = "A {0} deve ter no mínimo {2} caracteres.", MinimumLength = 6)]
    public string Senha { get; set; }
    
    /// <summary>
    /// ConfirmaSenha must equal Senha. NotMapped keeps it out of any Entity Framework mapping.
    /// </summary>
    [NotMapped]
    [Required(ErrorMessage = "Informe a senha novamente.")]
    [StringLength(32, ErrorMessage = "A Senha deve ter no mínimo {2} caracteres.", MinimumLength = 6)]
    [DataType(DataType.Password)]
    [Compare("Senha", ErrorMessage = "As Senhas não conferem.")]
    public string ConfirmaSenha { get; set; }
}
