/*
 * Lists the result account types, each tagged with a one-letter Layout code, as a new list on
 * every call to Get. Of the 23 entries, 8 use E, 4 use A and 11 use F. The groups are not
 * contiguous: TAXA ADM CARTOES closes the list under E after two A entries.
 */
#nullable disable
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    public class TipoContaResultadoData
    {
        /// <summary>
        /// Get never sets this, so every entry it returns has Id 0, and Id cannot tell those
        /// entries apart.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Single-letter group code; the data here uses only E, A and F.
        /// </summary>
        public string Layout { get; set; }
        /// <summary>
        /// Not unique on its own: OUTRAS RECEITAS appears once under Layout E and once under Layout
        /// F. Telling those two apart needs both Layout and Descricao.
        /// </summary>
        public string Descricao { get; set; }

        public static List<TipoContaResultadoData> Get() => new List<TipoContaResultadoData> {
            new TipoContaResultadoData{ Layout = "E", Descricao = "VENDA BRUTA" },
            new TipoContaResultadoData{ Layout = "E", Descricao = "VALOR DESCONTO" },
            new TipoContaResultadoData{ Layout = "E", Descricao = "VENDA CANCELADA" },
            new TipoContaResultadoData{ Layout = "E", Descricao = "CMV" },
            new TipoContaResultadoData{ Layout = "E", Descricao = "OUTRAS RECEITAS" },
            new TipoContaResultadoData{ Layout = "E", Descricao = "PERDA" },
            new TipoContaResultadoData{ Layout = "E", Descricao = "QUEBRA" },
            new TipoContaResultadoData{ Layout = "A", Descricao = "VERBA" },
            new TipoContaResultadoData{ Layout = "A", Descricao = "CONTRATOS" },
            new TipoContaResultadoData{ Layout = "F", Descricao = "DINHEIRO" },
            new TipoContaResultadoData{ Layout = "F", Descricao = "CARTEIRA DIGITAL" },
            new TipoContaResultadoData{ Layout = "F", Descricao = "OUTROS RECEBIMENTOS CAIXA" },
            new TipoContaResultadoData{ Layout = "F", Descricao = "CARTAO CREDITO" },
            new TipoContaResultadoData{ Layout = "F", Descricao = "CARTAO DEBITO" },
            new TipoContaResultadoData{ Layout = "F", Descricao = "CHEQUE" },
            new TipoContaResultadoData{ Layout = "F", Descricao = "CREDITO ROTATIVO" },
            new TipoContaResultadoData{ Layout = "F", Descricao = "CONVENIOS" },
            new TipoContaResultadoData{ Layout = "F", Descricao = "DEVOLUCAO" },
            new TipoContaResultadoData{ Layout = "F", Descricao = "OUTRAS RECEITAS" },
            new TipoContaResultadoData{ Layout = "F", Descricao = "VENDA PRAZO" },
            new TipoContaResultadoData{ Layout = "A", Descricao = "ADIANTAMENTO FORNECEDOR" },
            new TipoContaResultadoData{ Layout = "A", Descricao = "CONSUMO" },
            new TipoContaResultadoData{ Layout = "E", Descricao = "TAXA ADM CARTOES" }
        };
    }
}
