/*
 * Pairs an open stream with its content type so that a file can be handed back as a single value.
 */
namespace Pelrifen.Domain.Dtos.Services;
public record FileResponse(Stream Stream, string ContentType);
