/*
 * Password-reset request with the same e-mail rules as the login form; DeviceCode is an
 * EDeviceType here rather than an int.
 */
using Pelrifen.Domain.Enums;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos;

public class LoginForgotDTO
{
    [Required(ErrorMessage = "Informe seu usuário.")]
    [Display(Name = "usuário")]
    [EmailAddress(ErrorMessage = "Formato do e-mail inválido.")]
    [StringLength(100, ErrorMessage = "O {0} deve ter no mínimo {2} caracteres.", MinimumLength = 10)]
    public string Email { get; set; } = null!;
    public EDeviceType DeviceCode { get; set; }
}
