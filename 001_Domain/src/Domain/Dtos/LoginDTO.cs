/*
 * Login form input checked by data annotations. Email is required, must be an e-mail address and
 * must be 10 to 100 characters long. Password is required and must be 6 to 32 characters long. In
 * the length messages, {0} becomes the display name and {2} the minimum.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos;

public class LoginDTO
{
    [Required(ErrorMessage = "Informe seu usuário.")]
    [Display(Name = "usuário")]
    [EmailAddress(ErrorMessage = "Formato do e-mail inválido.")]
    [StringLength(100, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 10)]
    public string Email { get; set; } = null!;

    [Required(ErrorMessage = "Informe sua senha.")]
    [Display(Name = "senha")]
    [DataType(DataType.Password)]
    [StringLength(32, ErrorMessage = "A {0} deve ter no mínimo {2} caracteres.", MinimumLength = 6)]
    public string Password { get; set; } = null!;

    public bool ManterLogado { get; set; }
    public int DeviceCode { get; set; }

}
