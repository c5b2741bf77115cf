/*
 * Downloads the update file from the configured URL into the user's downloads folder. Once the
 * download reports full progress, it launches that file and exits the process.
 */
using Pelrifen.Sync.AppServices.Configs;
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Utils;

namespace Pelrifen.Sync.AppServices.Services;

public class UpdateAppService : AppServiceBase, IUpdateAppService
{
    public async Task Run()
    {
        var baseUrl = Config.UpdateUrl;
        var fileName = Config.UpdateFileName;
        var remoteFileName = baseUrl + "/" + fileName;
        var localUpdateFile = Environment.ExpandEnvironmentVariables(@"%USERPROFILE%\downloads\" + fileName);

        var progressValue = 0;
        try
        {
            using var client = new DownloadFile(remoteFileName, localUpdateFile);
            // The handler keeps only the latest percentage, and reading Value with the
            // null-forgiving operator assumes the downloader always supplies one.
            client.ProgressChanged += (_, _, progressPercentage) =>
            {
                progressValue = (int)progressPercentage!.Value;
            };

            await client.StartDownload();

            // If the download ends below 100 percent, the file is not launched and the process
            // does not exit; Run simply returns.
            if (progressValue >= 100)
            {
                System.Diagnostics.Process.Start(localUpdateFile);
                Environment.Exit(0);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
        finally
        {
            progressValue = 0;
        }
    }
}
