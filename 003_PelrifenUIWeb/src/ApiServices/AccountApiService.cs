/*
 * Sends login credentials to the account API and returns the token result wrapped in
 * ApiResponseDTO. PostAsync builds an access-log record from the email and passes it to the
 * injected IClient along with the credentials. Any exception is turned into a failed response, so
 * callers of this method check IsSuccess instead of catching errors.
 */
using Pelrifen.Api.Client;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Emuns;
using Pelrifen.Domain.Extensions;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Domain.Interfaces.Services;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Providers;
using System.Net;
using System.Net.Http.Json;

namespace Pelrifen.UI.Web.ApiServices
{
    public class AccountApiService : IAccountApiService
    {
        private readonly IClient _clientApi;

        public AccountApiService(
            IClient clientApi)
        {
            _clientApi = clientApi;
        }

        public async Task<ApiResponseDTO<TokenOutputDTO>> PostAsync(LoginDTO dto)
        {
            try
            {
                // The access log uses the login email as both the user id and the resource name,
                // tagged with the Webapp resource.
                SaveLogAccess log = new SaveLogAccess()
                {
                    UserId = dto.Email,
                    AccessLogResourcesId = AccessLogResources.Webapp,
                    NomeRecurso = dto.Email,
                };

                var response = await _clientApi.Post<LoginDTO, TokenOutputDTO>("//v1/account/Login", dto, log);

                return response;
            }
            catch (Exception ex)
            {
                // Any exception becomes an unsuccessful response carrying the exception message, a
                // null value and status 500.
                return new ApiResponseDTO<TokenOutputDTO>
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Value = null,
                    StatusCode = HttpStatusCode.InternalServerError
                };
            }
        }
    }
}
