/*
 * Provides the budget status codes for created, calculated, edited and to-be-recalculated budgets
 * as Id, label and icon entries. A second list adds one entry that covers all four. Each call
 * builds a new list.
 */
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    public class OrcamentoAuxiliaryData
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string Image { get; set; }

        /// <summary>
        /// Criado uses code A and reuses the generic icon-grid-status-ativo icon rather than an
        /// icon of its own.
        /// </summary>
        public static List<OrcamentoAuxiliaryData> Status()
        {
            return new List<OrcamentoAuxiliaryData>()
            {
                new OrcamentoAuxiliaryData { Id = "A", Descricao = "Criado", Image = "icon-grid-status-ativo" },
                new OrcamentoAuxiliaryData { Id = "C", Descricao = "Calculado", Image = "icon-grid-status-calculado" },
                new OrcamentoAuxiliaryData { Id = "E", Descricao = "Editado", Image = "icon-grid-status-editado" },
                new OrcamentoAuxiliaryData { Id = "R", Descricao = "Recalcular", Image = "icon-grid-status-recalcular" },
            };
        }

        /// <summary>
        /// The last entry's Id "A,C,E,R" is the four single codes joined by commas in the same
        /// order as Status, so it must be updated whenever a status is added there.
        /// </summary>
        public static List<OrcamentoAuxiliaryData> StatusAll()
        {
            return new List<OrcamentoAuxiliaryData>()
            {
                new OrcamentoAuxiliaryData { Id = "A", Descricao = "Criado", Image = "icon-grid-status-ativo" },
                new OrcamentoAuxiliaryData { Id = "C", Descricao = "Calculado", Image = "icon-grid-status-calculado" },
                new OrcamentoAuxiliaryData { Id = "E", Descricao = "Editado", Image = "icon-grid-status-editado" },
                new OrcamentoAuxiliaryData { Id = "R", Descricao = "Recalcular", Image = "icon-grid-status-recalcular" },
                new OrcamentoAuxiliaryData { Id = "A,C,E,R", Descricao = "Todos", Image = "icon-grid-status-todos" },
            };
        }
    }
}
