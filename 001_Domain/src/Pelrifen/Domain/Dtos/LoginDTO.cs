/*
 * Captures login input, with validation attributes that set each field's messages and limits.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos;
public class LoginDTO
{
    /// <summary>
    /// The email must be present, well formed and 10 to 100 characters long; the password must be 6
    /// to 32 characters. In the messages, {0} takes the Display name and {2} the minimum length.
    /// </summary>
    [Required(ErrorMessage = "Informe seu usuário.")]
    [EmailAddress(ErrorMessage = "Formato do e-mail inválido.")]
    [StringLength(100, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 10)]
    [Display(Name = "usuário")]
    public string? Email { get; set; }

    [Required(ErrorMessage = "Informe sua senha.")]
    [DataType(DataType.Password)]
    [StringLength(32, ErrorMessage = "A {0} deve ter no mínimo {2} caracteres.", MinimumLength = 6)]
    [Display(Name = "senha")]
    public string? Password { get; set; }
    public bool ManterLogado { get; set; }
    public int DeviceCode { get; set; }
}
