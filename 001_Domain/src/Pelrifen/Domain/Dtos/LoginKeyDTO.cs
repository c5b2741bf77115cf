/*
 * Carries key-based login input, where both strings must be exactly 73 characters long, the length
 * GerarChave produces.
 */
using Pelrifen.Domain.Interfaces.Base;
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class LoginKeyDTO
    {
        [Required(ErrorMessage = "Informe a chave de acesso")]
        [StringLength(73, ErrorMessage = "Mínimo de {0} caracteres.", MinimumLength = 73)]
        public string Chave { get; set; }
        [Required(ErrorMessage = "Informe a chave de segurança")]
        [StringLength(73, ErrorMessage = "Mínimo de {0} caracteres.", MinimumLength = 73)]
        public string SecurityKey { get; set; }
        /// <summary>
        /// DeviceCode defaults to 7 unless the caller sets it.
        /// </summary>
        public int DeviceCode { get; set; } = 7;
    }
}
