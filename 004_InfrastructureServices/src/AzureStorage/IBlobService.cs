/*
 * Declares asynchronous blob upload, download and delete; upload takes a Guid, download and delete
 * a string fileId, and cancellation is optional.
 */
using Pelrifen.Domain.Dtos.Services;

namespace Infrastructure.Services.AzureStorage
{
    public interface IBlobService
    {
        Task<Guid> UploadAsync(Guid fileId, Stream stream, CancellationToken cancellationToken = default);

        Task<FileResponse> DownloadAsync(string fileId, CancellationToken cancellationToken = default);

        Task DeleteAsync(string fileId, CancellationToken cancellationToken = default);
    }
}
