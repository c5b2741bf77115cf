/*
 * Sends a push notification through the OneSignal REST notifications endpoint, whose address can
 * be set through the constructor. Push creates a new HttpClient on each call, authenticates with a
 * Basic header and serializes an anonymous object to JSON. It returns only whether the reply
 * status was 2xx.
 */
using System.Net.Http.Json;
using System.Text.Json;

namespace Infrastructure.Services.OneSignal;

public class OneSignalService : IOneSignalService
{
    private readonly string urlBase;

    /// <summary>
    /// The notifications address is a setting, so a try can point it at a stand-in server.
    /// </summary>
    public OneSignalService(string urlBase = "https://onesignal.com/api/v1/notifications")
    {
        this.urlBase = urlBase;
    }

    public async Task<bool> Push(string contents, List<string> external_id)
    {
        var appId = "YOUR_ONESIGNAL_APP_ID";
        var restApi = "YOUR_ONESIGNAL_REST_API_KEY";
        using var httpClient = new HttpClient();
        httpClient.DefaultRequestHeaders.Add("Authorization", $"Basic {restApi}");

        // The property names are lowercase with underscores because the default serializer writes
        // them exactly as declared. The message text goes under the en language key.
        var notification = new
        {
            app_id = appId,
            template_id= "d7b2b37b-a2d6-4fbb-a6eb-2318f653af35",
            channel_for_external_user_ids = "push", 
            contents = new { en = contents },
            include_external_user_ids = new[] { "Test Subscriptions" },  
            filters = new Dictionary<string, List<string>> { { "external_id", external_id } }
        };

        var jsonContent = new StringContent(JsonSerializer.Serialize(notification), System.Text.Encoding.UTF8, "application/json");
        var response = await httpClient.PostAsync(urlBase, jsonContent);
      
        return response.IsSuccessStatusCode;
    }
}
