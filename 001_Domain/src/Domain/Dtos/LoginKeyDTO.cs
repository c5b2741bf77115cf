/*
 * Key-based login input. Chave and SecurityKey are required and must be exactly 73 characters
 * long, since both length bounds are 73. DeviceCode defaults to 7.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos;

public class LoginKeyDTO
{
    [Required(ErrorMessage = "Informe a chave de acesso")]
    [StringLength(73, ErrorMessage = "Mínimo de {0} caracteres.", MinimumLength = 73)]
    public string Chave { get; set; } = null!;

    [Required(ErrorMessage = "Informe a chave de segurança")]
    [StringLength(73, ErrorMessage = "Mínimo de {0} caracteres.", MinimumLength = 73)]
    public string SecurityKey { get; set; } = null!;
    public int DeviceCode { get; set; } = 7;
}
