/*
 * Supplies fixed option lists of code, label and icon class for status and visibility choices.
 * Each static method builds new objects on every call, so a caller that edits its copy leaves
 * later calls unaffected.
 */
#nullable disable
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    public class QuadroTarefaAuxiliaryData
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string Image { get; set; }

        /// <summary>
        /// Only the two single codes, A and I, with no combined entry.
        /// </summary>
        public static List<QuadroTarefaAuxiliaryData> Status() => new List<QuadroTarefaAuxiliaryData> {
            new QuadroTarefaAuxiliaryData{ Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo"},
            new QuadroTarefaAuxiliaryData{ Id = "I", Descricao = "Inativo", Image = "icon-grid-status-inativo"}
        };

        /// <summary>
        /// Same two entries as Status, plus a third whose Id, A,I, joins both codes with a comma
        /// and is labelled Ambos.
        /// </summary>
        public static List<QuadroTarefaAuxiliaryData> StatusAll() => new List<QuadroTarefaAuxiliaryData> {
            new QuadroTarefaAuxiliaryData{ Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo"},
            new QuadroTarefaAuxiliaryData{ Id = "I", Descricao = "Inativo", Image = "icon-grid-status-inativo"},
            new QuadroTarefaAuxiliaryData{ Id = "A,I", Descricao = "Ambos", Image = "icon-grid-status-todos"}
        };

        /// <summary>
        /// Visibility codes P and C; unlike the status lists, there is no combined entry here.
        /// </summary>
        public static List<QuadroTarefaAuxiliaryData> Visibilidade() => new List<QuadroTarefaAuxiliaryData> {
            new QuadroTarefaAuxiliaryData{ Id = "P", Descricao = "Público", Image = "icon-grid-visivel-publico"},
            new QuadroTarefaAuxiliaryData{ Id = "C", Descricao = "Colaboradores", Image = "icon-grid-visivel-colaborador"}
        };
    }
}
