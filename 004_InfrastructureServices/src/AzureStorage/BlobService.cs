/*
 * Stores, reads and removes files as blobs in a single container named images, each blob named by
 * its id string. The container is never created here, so it must already exist. Upload names the
 * blob after the Guid's default string form and overwrites any blob with that name, so callers
 * must pass that same form to download or delete. Download loads the whole blob into memory and
 * returns it with its stored content type. Delete completes without error when the blob is absent.
 */
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Blobs.Specialized;
using Pelrifen.Domain.Dtos.Services;

namespace Infrastructure.Services.AzureStorage;

public sealed class BlobService : IBlobService
{
    private readonly BlobServiceClient _blobServiceClient;
    private const string CONTAINER_NAME = "images";

    public BlobService(BlobServiceClient blobServiceClient)
    {
        _blobServiceClient = blobServiceClient;
    }

    public async Task<Guid> UploadAsync(Guid fileId, Stream stream, CancellationToken cancellationToken = default)
    {
        var blobContainerClient = _blobServiceClient.GetBlobContainerClient(CONTAINER_NAME);
        var blobClient = blobContainerClient.GetBlobClient(fileId.ToString());

        await blobClient.UploadAsync(stream, true, cancellationToken);

        return fileId;
    }

    public async Task<FileResponse> DownloadAsync(string fileId, CancellationToken cancellationToken = default)
    {
        var blobContainerClient = _blobServiceClient.GetBlobContainerClient(CONTAINER_NAME);
        var blobClient = blobContainerClient.GetBlobClient(fileId.ToString());

        var response = await blobClient.DownloadContentAsync();

        return new FileResponse(response.Value.Content.ToStream(), response.Value.Details.ContentType);
    }

    public async Task DeleteAsync(string fileId, CancellationToken cancellationToken = default)
    {
        var blobContainerClient = _blobServiceClient.GetBlobContainerClient(CONTAINER_NAME);
        var blobClient = blobContainerClient.GetBlobClient(fileId.ToString());

        await blobClient.DeleteIfExistsAsync();
    }
}
