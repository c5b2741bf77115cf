/*
 * Holds a company's contract key, environment, status and registration data, and can generate a
 * new key.
 */
using Pelrifen.Domain.Interfaces;
using System;

namespace Pelrifen.Domain.Dtos
{
    public class EmpresaKeyContratoDTO
    {
        public int EmpresaId { get; set; }
        public string Chave { get; set; }
        public string Ambiente { get; set; }
        public string Status { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        public int? MunicipioId { get; set; }
        public string Municipio { get; set; }
        public int? EstadoId { get; set; }
        public string Estado { get; set; }
        public string Cnpj { get; set; }
        public DateTime? DataCadastro { get; set; }
        public string Observacao { get; set; }

        /// <summary>
        /// Joins two fresh Guids with a hyphen. Each Guid is in its default 36-character hyphenated
        /// form, so every key is 73 characters long, which is the exact length LoginKeyDTO
        /// requires.
        /// </summary>
        public static string GerarChave()
        {
            var token = Guid.NewGuid();
            var securityKey = Guid.NewGuid();

            var result = $"{token}-{securityKey}";

            return result;
        }
    }
}
