/*
 * A mutable row shaped like the financial one, but dated by DataEmissao instead of a due date and
 * without ValorDeducao; its amounts are never recomputed here.
 */
using Pelrifen.Domain.Enums;

namespace Sync.Master.DTOs
{
    public class DadoGerencialOutputDTO
    {
        public int Id_Loja { get; set; }
        /// <summary>
        /// Nullable enum; if it is left unset it is null, not the enum's zero value.
        /// </summary>
        public EOrigemDados? Origem { get; set; }
        public int Id_Pessoa { get; set; }
        public string Nome { get; set; }
        public int Id_Historico { get; set; }
        public string Historico { get; set; }
        public string NumeroDocumento { get; set; }
        public DateTime DataEmissao { get; set; }
        public decimal ValorParcela { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorLiquido { get; set; }
        public string Observacao { get; set; }
    }
}
