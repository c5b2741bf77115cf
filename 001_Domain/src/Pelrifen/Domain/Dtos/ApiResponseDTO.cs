/*
 * Wraps a payload of type T with a success flag, HTTP status and message.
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
