/*
 * Provides fixed option lists for task status and priority. Each entry carries a code, a label and
 * an icon class, and priority entries also carry a colour. Every static method builds new objects
 * on each call. The status lists use the four codes P, E, V and F, and StatusAll adds one
 * comma-joined entry covering all four.
 */
#nullable disable
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    public class TarefaAuxiliaryData
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// Hex colour string; only Prioridade sets it, so it is null in both status lists.
        /// </summary>
        public string Cor { get; set; }

        /// <summary>
        /// Starts as an empty list on every new instance, so it is not null unless a caller assigns
        /// null. Status fills it with the entry's own Id, while StatusAll and Prioridade leave it
        /// empty.
        /// </summary>
        public List<string> KeyField { get; set; } = new List<string>();

        public static List<TarefaAuxiliaryData> Status() => new List<TarefaAuxiliaryData> {
            new TarefaAuxiliaryData{ Id = "P", Descricao = "Pendente", Image = "icon-grid-status-pendente", KeyField = new List<string>{ "P" } },
            new TarefaAuxiliaryData{ Id = "E", Descricao = "Executando", Image = "icon-grid-status-executando", KeyField = new List<string>{ "E" }  },
            new TarefaAuxiliaryData{ Id = "V", Descricao = "Validando", Image = "icon-grid-status-validando", KeyField = new List<string>{ "V" }  },
            new TarefaAuxiliaryData{ Id = "F", Descricao = "Finalizado", Image = "icon-grid-status-finalizado", KeyField = new List<string>{ "F" }  }
        };

        /// <summary>
        /// Unlike Status, these entries leave KeyField empty. The last Id, P,E,V,F, joins all four
        /// codes with commas and is labelled Ambos.
        /// </summary>
        public static List<TarefaAuxiliaryData> StatusAll() => new List<TarefaAuxiliaryData> {
            new TarefaAuxiliaryData{ Id = "P", Descricao = "Pendente", Image = "icon-grid-status-pendente"},
            new TarefaAuxiliaryData{ Id = "E", Descricao = "Executando", Image = "icon-grid-status-executando"},
            new TarefaAuxiliaryData{ Id = "V", Descricao = "Validando", Image = "icon-grid-status-validando"},
            new TarefaAuxiliaryData{ Id = "F", Descricao = "Finalizado", Image = "icon-grid-status-finalizado"},
            new TarefaAuxiliaryData{ Id = "P,E,V,F", Descricao = "Ambos", Image = "icon-grid-status-todos"}
        };

        /// <summary>
        /// Entries come in the order A, B, N, C, and each one has its own Cor.
        /// </summary>
        public static List<TarefaAuxiliaryData> Prioridade() => new List<TarefaAuxiliaryData> {
            new TarefaAuxiliaryData{ Id = "A", Descricao = "Alto", Image = "icon-grid-prioridade-alto", Cor = "#d63384"},
            new TarefaAuxiliaryData{ Id = "B", Descricao = "Baixo", Image = "icon-grid-prioridade-baixo", Cor = "#eeb301"},
            new TarefaAuxiliaryData{ Id = "N", Descricao = "Normal", Image = "icon-grid-prioridade-normal", Cor = "#198754"},
            new TarefaAuxiliaryData{ Id = "C", Descricao = "Crítico", Image = "icon-grid-prioridade-critico", Cor = "#DC3545"}
        };
    }
}
