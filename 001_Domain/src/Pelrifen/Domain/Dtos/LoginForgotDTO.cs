/*
 * Carries a forgotten-password request: a required, well-formed email of 10 to 100 characters,
 * plus the device type it came from.
 */
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Utils;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos;
public class LoginForgotDTO
{
    [Required(ErrorMessage = "Informe seu usuário.")]
    [EmailAddress(ErrorMessage = "Formato do e-mail inválido.")]
    [StringLength(100, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 10)]
    [Display(Name = "usuário")]
    public string? Email { get; set; }

    public EDeviceType DeviceCode { get; set; }
}
