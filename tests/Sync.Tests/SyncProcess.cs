using System.Diagnostics;
using System.Text;

namespace Sync.Tests;

/// <summary>
/// The built Sync executable (copied next to the tests), started in its own working directory with
/// the given Settings.ini. It runs as a program of its own because MainHostedService's
/// single-instance check compares process names and its setup steps end the process.
/// </summary>
public sealed class SyncProcess : IDisposable
{
    private readonly Process process;
    private readonly StringBuilder output = new();
    public string Directory { get; }

    public SyncProcess(string settingsIni, string? input = null)
    {
        Directory = System.IO.Directory.CreateTempSubdirectory("sync-test-").FullName;
        File.WriteAllText(Path.Combine(Directory, "Settings.ini"), settingsIni);
        var start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "Sync"))
        {
            WorkingDirectory = Directory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        process = Process.Start(start)!;
        process.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        process.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        if (input != null) process.StandardInput.Write(input);
        process.StandardInput.Close();
    }

    public string Output { get { lock (output) return output.ToString(); } }

    /// <summary>Waits until the condition holds (true) or the time is up (false).</summary>
    public async Task<bool> WaitFor(Func<bool> condition, int seconds = 40)
    {
        for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; await Task.Delay(200))
            if (condition()) return true;
        return condition();
    }

    public bool WaitForExit(int seconds = 40) => process.WaitForExit(seconds * 1000);

    public void Dispose()
    {
        if (!process.HasExited) process.Kill(entireProcessTree: true);
        process.WaitForExit(5000);
        process.Dispose();
        try { System.IO.Directory.Delete(Directory, recursive: true); } catch (IOException) { }
    }

    public static string Ini(int stepByStep, string database, string serverUrl) => $"""
        [Geral]
        StepByStep = {stepByStep}
        [ConexaoLocal]
        Server = 127.0.0.1
        Port = 5432
        Database = {database}
        UserId = postgres
        Password = postgres
        [ConexaoRemota]
        Key = {TestIni.Key}
        [Servidor]
        AppServiceUrl = {serverUrl}/api/
        HubServicesUrl = {serverUrl}/hub
        UpdateUrl = {serverUrl}
        PingHost = 127.0.0.1
        """;
}
