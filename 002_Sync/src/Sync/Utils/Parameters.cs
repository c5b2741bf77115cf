/*
 * Holds process-wide configuration as static properties. Persisted values are read once from the
 * INI file through Settings.GetValue when the class is first used, and kept in private backing
 * fields. Each setter updates its field and writes the new text back at once with
 * Settings.WriteValue, so the change survives a restart. Properties without a backing field, such
 * as EmpresaId, LojasId, the runtime flags and the remote parameters, live only in memory and
 * start at their defaults on every run. Calling GetValue runs the Settings static constructor
 * first, so missing keys are already defaulted when these initialisers run.
 */
using Sync.Master.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Sync.Utils
{
    public static class Parameters 
    {
        #region Parametros Locais

        /// <summary>
        /// Runtime flags like this one are never persisted and reset to false at each start.
        /// </summary>
        public static bool SettingsStatus { get; set; } = false;

        public static bool VersionUpdate { get; set; } = false;

        private static string version = Settings.GetValue("Geral", "Version");

        public static string? Version
        {
            get { return version; }
            set 
            { 
                version = value;
                // WriteValue rewrites the whole INI file, so every assignment here costs one file
                // write.
                Settings.WriteValue("Geral", "Version", value);
            }
        }

        /// <summary>
        /// Convert.ToInt32 turns null into 0. Non-numeric text throws during type initialisation,
        /// after which every Parameters member fails with TypeInitializationException.
        /// </summary>
        private static int stepByStep = Convert.ToInt32(Settings.GetValue("Geral", "StepByStep"));

        public static int StepByStep
        {
            get { return stepByStep; }
            set 
            {
                stepByStep = value;
                Settings.WriteValue("Geral", "StepByStep", value.ToString());
            }
        }

        public static int EmpresaId { get; set; }

        private static string chave = Settings.GetValue("ConexaoRemota", "Key");

        public static string? Chave
        {
            get { return chave; }
            set 
            { 
                chave = value;

                // Assigning null clears the in-memory key but leaves the stored value unchanged,
                // so the old key returns on the next start.
                if(value != null)
                    Settings.WriteValue("ConexaoRemota", "Key", value.ToString());
            }
        }

        public static string? Ambiente { get; set; }

        public static DateTime ValidadeToken { get; set; }

        /// <summary>
        /// Starts as an empty list, never null.
        /// </summary>
        public static List<int> LojasId { get; set; } = new List<int>();

        /// <summary>
        /// The stored text must match this exact pattern: two-digit day and month, four-digit year
        /// and 24-hour time. Settings seeds the key in the same shape.
        /// </summary>
        private static DateTime dataUltimaSync = DateTime.ParseExact
            (
                Settings.GetValue("Servico", "UltimaSync"),
                "dd/MM/yyyy HH:mm:ss",
                CultureInfo.InvariantCulture
            );

        public static DateTime DataUltimaSync
        {
            get { return dataUltimaSync; }
            set 
            { 
                dataUltimaSync = value;
                Settings.WriteValue("Servico", "UltimaSync", value.ToString("dd/MM/yyyy HH:mm:ss"));
            }
        }

        private static int tempo = Convert.ToInt32(Settings.GetValue("Servico", "Tempo"));

        public static int Tempo
        {
            get { return tempo; }
            set 
            { 
                tempo = value;
                Settings.WriteValue("Servico", "Tempo", value.ToString());
            }
        }


        public static bool IniciarSincronizador { get; set; } = false;

        public static bool IsRunning { get; set; } = false;

        /// <summary>
        /// Convert.ToDateTime on time-only text such as 13:00:00 produces that time on the date the
        /// class was loaded.
        /// </summary>
        private static DateTime tarefaHora1 = Convert.ToDateTime(Settings.GetValue("Agendamento", "Hora1"));

        public static DateTime TarefaHora1
        {
            get { return tarefaHora1; }
            set 
            { 
                tarefaHora1 = value;

                // Only the time of day is persisted, and the date part of value is dropped.
                Settings.WriteValue("Agendamento", "Hora1", $"{value:HH}:{value:mm}:{value:ss}");
            }
        }

        private static DateTime tarefaHora2 = Convert.ToDateTime(Settings.GetValue("Agendamento", "Hora2"));

        public static DateTime TarefaHora2
        {
            get { return tarefaHora2; }
            set 
            { 
                tarefaHora2 = value;
                Settings.WriteValue("Agendamento", "Hora2", $"{value:HH}:{value:mm}:{value:ss}");
            }
        }



        public static List<int> CDsId { get; set; } = new List<int>();

        #endregion

        #region Parametros Remotos (Ainda não usado - Só local)

        /// <summary>
        /// Convert.ToBoolean accepts true or false in any letter case. Any other text throws during
        /// type initialisation.
        /// </summary>
        private static bool update = Convert.ToBoolean(Settings.GetValue("Agendamento", "Update"));

        public static bool Update 
        {
            get { return update; }
            set 
            { 
                update = value;
                Settings.WriteValue("Agendamento", "Update", $"{value}");
            }
        }

        private static DateTime updateTime = Convert.ToDateTime(Settings.GetValue("Agendamento", "UpdateTime"));

        public static DateTime UpdateTime 
        {
            get { return updateTime; }
            set
            {
                updateTime = value;
                Settings.WriteValue("Agendamento", "UpdateTime", $"{value:HH}:{value:mm}:{value:ss}");
            }
        }

        /// <summary>
        /// Read-only with no setter, so a change to this key takes effect only after a restart.
        /// </summary>
        private static readonly bool buscarAtacarejo = Convert.ToBoolean(Settings.GetValue("ParametroLocal", "BuscarAtacarejo"));

        public static bool BuscarAtacarejo
        {
            get 
            { 
                return buscarAtacarejo; 
            }
        }

        public static string MatrizId { get; set; }

        public static string DreTipoDataPagarFornecedor { get; set; }

        public static int MercadologicoNivel { get; set; }

        public static string MonComprasPedidoNotaFiscal { get; set; }

        public static bool MonComprasNotaFiscalSaida { get; set; }

        public static string DreSituacaoNFe { get; set; }

        public static string TipoRecebivelDinheiro { get; set; }

        /// <summary>
        /// These string parameters default to "0", while the other strings in this region stay null
        /// until assigned.
        /// </summary>
        public static string TipoRecebivelCarteiraDigital { get; set; } = "0";

        public static string IgnorarIdTipoMotivoPerda { get; set; } = "0";

        public static string IgnorarIdTipoMotivoQuebra { get; set; } = "0";

        public static string IgnorarIdTipoConsumo { get; set; } = "0";

        public static string DrfTipoDataGeral { get; set; }

        public static string DreCustoPadrao { get; set; }

        public static bool DreDetalhaORs { get; set; }

        public static bool DreDetalhaPerda { get; set; }

        public static bool DreDetalhaQuebra { get; set; }

        public static bool DreDetalhaConsumo { get; set; }

        public static string TipoRecebivelCaixa { get; set; }

        public static string MonTransferencia { get; set; }

        #endregion
    }
}
