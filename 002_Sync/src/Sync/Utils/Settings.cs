/*
 * Wraps a single INI file at Config.IniFilePath through IniParser. The static constructor runs
 * before any member is used. If the file is missing, it creates the file, prints a first-run
 * message and ends the process. Otherwise it loads the file into memory and writes a default for
 * every expected key that is absent or empty. GetValue and WriteValue share that one in-memory
 * IniData, and WriteValue also rewrites the file. Parameters builds its static fields from these
 * values.
 */
using Npgsql;
using System;
using IniParser;
using IniParser.Model;
using Sync.AppServices.Configs;

namespace Sync.Utils
{
    public class Settings
    {
        private static readonly FileIniDataParser parser;
        private static IniData data;

        static Settings()
        {
            parser = new FileIniDataParser();

            if (!File.Exists(Config.IniFilePath))
            {
                // Only an empty file is created here, and the process then exits, so the defaults
                // below are written on the next start.
                File.Create(Config.IniFilePath);

                Console.WriteLine($"Olá, Bem Vindo ao Exemplo Sync360!\r\n\r\nPrimeiro acesso detectado, arquivo de Configurações criado com sucesso.");

                Console.WriteLine($"\r\n-Reinicie o Exemplo Sync360.");

                // Exit code 0 ends the whole process from inside type initialisation.
                Environment.Exit(0);
            }

            data = parser.ReadFile(Config.IniFilePath);

            // Each check calls WriteValue separately, so on a fresh file the whole file is
            // rewritten once for every missing key.
            if (String.IsNullOrEmpty(GetValue("Geral", "Create")))
                WriteValue("Geral", "Create", DateTime.Now.ToString());

            if (String.IsNullOrEmpty(GetValue("Geral", "Version")))
                WriteValue("Geral", "Version", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());

            if (String.IsNullOrEmpty(GetValue("Geral", "StepByStep")))
                WriteValue("Geral", "StepByStep", "0");



            if (String.IsNullOrEmpty(GetValue("ConexaoLocal", "Server")))
                WriteValue("ConexaoLocal", "Server", "192.168.0.1");

            if (String.IsNullOrEmpty(GetValue("ConexaoLocal", "Port")))
                WriteValue("ConexaoLocal", "Port", "8745");

            if (String.IsNullOrEmpty(GetValue("ConexaoLocal", "Database")))
                WriteValue("ConexaoLocal", "Database", "vr");

            if (String.IsNullOrEmpty(GetValue("ConexaoLocal", "UserId")))
                WriteValue("ConexaoLocal", "UserId", "postgres");

            if (String.IsNullOrEmpty(GetValue("ConexaoLocal", "Password")))
                WriteValue("ConexaoLocal", "Password", "<DB_PASSWORD>");

            if (String.IsNullOrEmpty(GetValue("ConexaoLocal", "CommandTimeout")))
                WriteValue("ConexaoLocal", "CommandTimeout", "60");

            if (String.IsNullOrEmpty(GetValue("ConexaoLocal", "Timeout")))
                WriteValue("ConexaoLocal", "Timeout", "15");

            if (String.IsNullOrEmpty(GetValue("ConexaoLocal", "Pooling")))
                WriteValue("ConexaoLocal", "Pooling", "false");

            if (String.IsNullOrEmpty(GetValue("ConexaoRemota", "Key")))
                WriteValue("ConexaoRemota", "Key", string.Empty);



            if (String.IsNullOrEmpty(GetValue("Servidor", "AppServiceUrl")))
                WriteValue("Servidor", "AppServiceUrl", "https://app5.retail-portal.example/api/");

            if (String.IsNullOrEmpty(GetValue("Servidor", "HubServicesUrl")))
                WriteValue("Servidor", "HubServicesUrl", "https://hub5.retail-portal.example/hub");

            if (String.IsNullOrEmpty(GetValue("Servidor", "UpdateUrl")))
                WriteValue("Servidor", "UpdateUrl", "http://pack.retail-portal.example");

            if (String.IsNullOrEmpty(GetValue("Servidor", "PingHost")))
                WriteValue("Servidor", "PingHost", "8.8.8.8");



            if (String.IsNullOrEmpty(GetValue("Servico", "UltimaSync")))
                WriteValue("Servico", "UltimaSync", DateTime.Now.AddHours(-8).ToString("dd/MM/yyyy HH:mm:ss"));

            if (String.IsNullOrEmpty(GetValue("Servico", "Tempo")))
                WriteValue("Servico", "Tempo", "1");



            // Schedule times are stored as time-only text, which Parameters later turns into a
            // DateTime on the current date.
            if (String.IsNullOrEmpty(GetValue("Agendamento", "Hora1")))
                WriteValue("Agendamento", "Hora1", "13:00:00");

            if (String.IsNullOrEmpty(GetValue("Agendamento", "Hora2")))
                WriteValue("Agendamento", "Hora2", "18:00:00");

            if (String.IsNullOrEmpty(GetValue("Agendamento", "Update")))
                WriteValue("Agendamento", "Update", "true");

            if (String.IsNullOrEmpty(GetValue("Agendamento", "UpdateTime")))
                WriteValue("Agendamento", "UpdateTime", "22:30:00");



            if (String.IsNullOrEmpty(GetValue("ParametroLocal", "BuscarAtacarejo")))
                WriteValue("ParametroLocal", "BuscarAtacarejo", "false");
        }

        public static string GetValue(string section, string keyName)
        {
            // Reads the copy loaded at startup, so edits made to the file by other programs
            // afterwards are not seen.
            return data[section][keyName];
        }

        public static bool WriteValue(string section, string keyName, string value)
        {
            data[section][keyName] = value;

            // The whole file is rewritten on every call, and the method then reports true
            // unconditionally.
            parser.WriteFile(Config.IniFilePath, data);

            return true;
        }



        /// <summary>
        /// Does nothing itself. Calling it forces the static constructor to run, so the INI file is
        /// checked and defaulted at that point.
        /// </summary>
        public static bool Start()
        {
            return true;
        }
    }
}
