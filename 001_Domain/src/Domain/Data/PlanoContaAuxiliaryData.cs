/*
 * Holds the code tables for the chart of accounts: status, analytic or synthetic type, inflow or
 * outflow, typed or imported entry, and report layout, plus combined variants for filtering. Each
 * static method returns a new list of Id, label and icon entries. The same letter means different
 * things across lists; A is Ativo, Analítico or Ambos depending on the method. So an Id is only
 * meaningful together with the list it came from.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data.Common;

namespace Pelrifen.Domain.Data
{
    public class PlanoContaAuxiliaryData
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string Image { get; set; }

        public static List<PlanoContaAuxiliaryData> Status()
        {
            return new List<PlanoContaAuxiliaryData>()
            {
                new PlanoContaAuxiliaryData { Id = "A",  Descricao = "Ativo", Image = "icon-grid-status-ativo" },
                new PlanoContaAuxiliaryData { Id = "I",  Descricao = "Inativo", Image = "icon-grid-status-inativo" },
            };
        }

        public static List<PlanoContaAuxiliaryData> Tipo()
        {
            return new List<PlanoContaAuxiliaryData>()
            {
                new PlanoContaAuxiliaryData { Id = "A", Descricao = "Analítico", Image = "icon-grid-tipo-analitico" },
                new PlanoContaAuxiliaryData { Id = "S", Descricao = "Sintético", Image = "icon-grid-tipo-sintetico" },
            };
        }

        public static List<PlanoContaAuxiliaryData> Fluxo()
        {
            return new List<PlanoContaAuxiliaryData>()
            {
                new PlanoContaAuxiliaryData { Id = "E", Descricao = "Entrada", Image = "icon-grid-fluxo-entrada" },
                new PlanoContaAuxiliaryData { Id = "S", Descricao = "Saída", Image = "icon-grid-fluxo-saida" },
            };
        }

        public static List<PlanoContaAuxiliaryData> Entrada()
        {
            return new List<PlanoContaAuxiliaryData>()
            {
                new PlanoContaAuxiliaryData { Id = "D", Descricao = "Digitação", Image = "icon-grid-entrada-digitacao" },
                new PlanoContaAuxiliaryData { Id = "I", Descricao = "Importação", Image = "icon-grid-entrada-importacao" },
            };
        }

        /// <summary>
        /// A is a third layout, Ambos, for accounts that belong to both the management and the
        /// financial layout.
        /// </summary>
        public static List<PlanoContaAuxiliaryData> Layout()
        {
            return new List<PlanoContaAuxiliaryData>()
            {
                new PlanoContaAuxiliaryData { Id = "E", Descricao = "Gerencial", Image = "icon-grid-layout-gerencial" },
                new PlanoContaAuxiliaryData { Id = "F", Descricao = "Financeiro", Image = "icon-grid-layout-financeiro" },
                new PlanoContaAuxiliaryData { Id = "A", Descricao = "Ambos", Image = "icon-grid-layout-ambos" },
            };
        }

        /// <summary>
        /// Has the same two codes as Status, plus an Ambos entry whose Id "A,I" joins them with a
        /// comma.
        /// </summary>
        public static List<PlanoContaAuxiliaryData> StatusAll()
        {
            return new List<PlanoContaAuxiliaryData>()
            {
                new PlanoContaAuxiliaryData { Id = "A",  Descricao = "Ativo", Image = "icon-grid-status-ativo" },
                new PlanoContaAuxiliaryData { Id = "I",  Descricao = "Inativo", Image = "icon-grid-status-inativo" },
                new PlanoContaAuxiliaryData { Id = "A,I", Descricao = "Ambos", Image = "icon-grid-status-todos" },
            };
        }

        /// <summary>
        /// Each Id pairs one layout with A (Ambos). Choosing Gerencial therefore yields "E,A",
        /// which covers accounts in layout E or A. No entry selects Ambos alone.
        /// </summary>
        public static List<PlanoContaAuxiliaryData> LayoutGroup()
        {
            return new List<PlanoContaAuxiliaryData>()
            {
                new PlanoContaAuxiliaryData { Id = "E,A",  Descricao = "Gerencial", Image = "icon-grid-layout-gerencial" },
                new PlanoContaAuxiliaryData { Id = "F,A",  Descricao = "Financeiro", Image = "icon-grid-layout-financeiro" },
            };
        }
    }
}
