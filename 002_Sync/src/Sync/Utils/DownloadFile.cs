/*
 * Streams an HTTP response body into a file in 8 KB chunks and raises ProgressChanged after each
 * chunk is written. Each instance owns its HttpClient, which Dispose releases.
 */
namespace Sync.Utils;

/// <summary>
/// Downloads a file over HTTP to a local path, reporting progress as it goes.
/// </summary>
public class DownloadFile(string downloadUrl, string destinationFilePath) : IDisposable
{
    private readonly HttpClient _httpClient = new();

    public delegate void ProgressChangedHandler(long? totalFileSize, long totalBytesDownloaded, double? progressPercentage);

    public event ProgressChangedHandler ProgressChanged;

    public async Task StartDownload()
    {
        // ResponseHeadersRead returns as soon as the headers arrive, so the body is copied while
        // it streams instead of being buffered whole in memory.
        using var response = await _httpClient.GetAsync(downloadUrl, HttpCompletionOption.ResponseHeadersRead);
        response.EnsureSuccessStatusCode();

        var totalBytes = response.Content.Headers.ContentLength;
        await using var contentStream = await response.Content.ReadAsStreamAsync();
        await using var fileStream = new FileStream(destinationFilePath, FileMode.Create, FileAccess.Write, FileShare.None);

        var buffer = new byte[8192];
        long totalBytesRead = 0;
        int bytesRead;
        while ((bytesRead = await contentStream.ReadAsync(buffer)) > 0)
        {
            await fileStream.WriteAsync(buffer.AsMemory(0, bytesRead));
            totalBytesRead += bytesRead;
            // The percentage is null when the server sends no Content-Length. Example: 4096 of
            // 8192 bytes gives 50.
            ProgressChanged?.Invoke(totalBytes, totalBytesRead, totalBytes.HasValue ? Math.Round((double)totalBytesRead / totalBytes.Value * 100, 2) : null);
        }
    }

    public void Dispose()
    {
        _httpClient.Dispose();
    }
}
