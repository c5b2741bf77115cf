/*
 * Records one transaction log entry: store, reference number, form, transaction type, timestamp
 * and name.
 */
using System;

namespace Pelrifen.Domain.Dtos
{
    public class LogTransacaoDTO
    {
        public Int32 Id_Loja { get; set; }        
        public Int64 Referencia { get; set; }        
        public String Formulario { get; set; }
        public String TipoTransacao { get; set; }        
        public DateTime DataHora { get; set; }
        public String Nome { get; set; }
    }
}
