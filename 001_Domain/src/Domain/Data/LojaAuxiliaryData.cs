/*
 * Supplies the fixed code tables for store records: a plain status list, a status list with a
 * "both" entry, a wider administrative status list, and store types. Each entry pairs a one-letter
 * Id with a Portuguese label and an icon name. Every method is static and builds a fresh list on
 * each call, so a caller can reorder or edit the result without changing what the next caller
 * gets.
 */
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    /// <summary>
    /// One lookup entry: Id holds the code, Descricao the label shown for it and Image the icon
    /// name for that code.
    /// </summary>
    public class LojaAuxiliaryData
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string Image { get; set; }

        public static List<LojaAuxiliaryData> Status() 
        {
            return new List<LojaAuxiliaryData>() 
            {
                new LojaAuxiliaryData { Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo" },
                new LojaAuxiliaryData { Id = "I", Descricao = "Inativo", Image = "icon-grid-status-inativo" },
            };
        }

        /// <summary>
        /// Has the same two codes as Status, plus a third entry labelled Ambos whose Id "A,I" is
        /// the other two Ids joined by commas, for choosing both at once.
        /// </summary>
        public static List<LojaAuxiliaryData> StatusAll()
        {
            return new List<LojaAuxiliaryData>()
            {
                new LojaAuxiliaryData { Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo" },
                new LojaAuxiliaryData { Id = "I", Descricao = "Inativo", Image = "icon-grid-status-inativo" },
                new LojaAuxiliaryData { Id = "A,I", Descricao = "Ambos", Image = "icon-grid-status-todos" },
            };
        }

        /// <summary>
        /// Wider status list with five entries. C and X share the label Cancelado and the same
        /// icon, so only the Id tells them apart.
        /// </summary>
        public static List<LojaAuxiliaryData> StatusAdmin()
        {
            return new List<LojaAuxiliaryData>()
            {
                new LojaAuxiliaryData { Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo" },
                new LojaAuxiliaryData { Id = "B", Descricao = "Bloqueado", Image = "icon-grid-status-bloqueado" },
                new LojaAuxiliaryData { Id = "I", Descricao = "Inativo", Image = "icon-grid-status-inativo" },
                new LojaAuxiliaryData { Id = "C", Descricao = "Cancelado", Image = "icon-grid-status-cancelado" },
                new LojaAuxiliaryData { Id = "X", Descricao = "Cancelado", Image = "icon-grid-status-cancelado" }
            };
        }

        /// <summary>
        /// Codes mean something only within their own list. X here is C.D., while in StatusAdmin it
        /// is a cancelled status.
        /// </summary>
        public static List<LojaAuxiliaryData> Tipo()
        {
            return new List<LojaAuxiliaryData>()
            {
                new LojaAuxiliaryData { Id = "K", Descricao = "Adm.", Image = "icon-grid-tipo-adm"  },
                new LojaAuxiliaryData { Id = "X", Descricao = "C.D.", Image = "icon-grid-tipo-cd"  },
                new LojaAuxiliaryData { Id = "L", Descricao = "Loja", Image = "icon-grid-tipo-loja" },
                new LojaAuxiliaryData { Id = "C", Descricao = "Loja (Case)", Image = "icon-grid-tipo-case" },
                new LojaAuxiliaryData { Id = "D", Descricao = "Loja (Demonstração)", Image = "icon-grid-tipo-demonstracao" },
                new LojaAuxiliaryData { Id = "E", Descricao = "Loja (Degustação)", Image = "icon-grid-tipo-degustacao" },
            };
        }
    }
}
