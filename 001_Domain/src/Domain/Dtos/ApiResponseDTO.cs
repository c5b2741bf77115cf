/*
 * Generic reply wrapper: a success flag, HTTP status, message and typed payload.
 */
using System.Net;

namespace Pelrifen.Domain.Dtos;

public class ApiResponseDTO<T>
{
    public bool IsSuccess { get; set; }
    public HttpStatusCode StatusCode { get; set; }
    public string Message { get; set; }
    public T Value { get; set; }
}
