/*
 * Downloads the update file from the configured URL into the user's downloads folder, then
 * launches it and ends the current process once the download reported 100 percent.
 */
using Sync.AppServices.Configs;
using Sync.AppServices.Interfaces;
using Sync.Utils;
using System.Diagnostics;

namespace Sync.AppServices.Services
{
    public class UpdateAppService : AppServiceBase, IUpdateAppService
    {
        public async Task Run()
        {
            var updateUrl = Config.UpdateUrl;
            var updateFileName = Config.UpdateFileName;
            var url = $"{updateUrl}/{updateFileName}";
            var localUpdateFile = Environment.ExpandEnvironmentVariables(@"%USERPROFILE%\downloads\" + updateFileName);
            var progressValue = 0;
            try
            {
                using (var httpClient = new DownloadFile(url, localUpdateFile))
                {
                    // Keeps only the latest reported percentage, truncated to int; that value
                    // decides after the download whether to launch the file.
                    httpClient.ProgressChanged += (totalFileSize, totalBytesDownloaded, progressPercentage) =>
                    {
                        progressValue = (int)progressPercentage.Value;
                    };
                    await httpClient.StartDownload();
                    // Below 100, Run returns normally and the process keeps running. At 100 the
                    // downloaded file is started and Environment.Exit ends this process with code
                    // 0.
                    if (progressValue >= 100)
                    {
                        Process.Start(localUpdateFile);
                        Environment.Exit(0);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                progressValue = 0;
            }
        }
    }
}
