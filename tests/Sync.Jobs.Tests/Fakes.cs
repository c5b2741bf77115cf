using System.Net;
using Infrastructure.Extensions;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Sync.AppServices.Extensions;
using Sync.AppServices.Interfaces;
using Sync.Master.Infra.Data.Extensions;

namespace Sync.Jobs.Tests;

/// <summary>Records the progress the services send to the hub client instead of a hub.</summary>
public sealed class Progress : IHubClientAppService
{
    public List<string> Messages { get; } = [];
    public List<string> Connections { get; } = [];

    public Task HubProgressBar(HubConnection hubConnection, string forConnectionId, int value, string origem, string acao, string ocorrencia, string mensagem)
    {
        Messages.Add($"{ocorrencia}: {mensagem}");
        Connections.Add(forConnectionId);
        return Task.CompletedTask;
    }
}

/// <summary>
/// The remote API behind the real 004 clients: answers "METHOD path" (path relative to the API
/// base, without the query) with a status and body, 404 otherwise, and records every request.
/// </summary>
public sealed class Api : HttpMessageHandler
{
    private readonly Dictionary<string, (HttpStatusCode Status, string Body)> answers = [];
    public List<(string Request, string Body)> Requests { get; } = [];

    public Api Answer(string request, string body, HttpStatusCode status = HttpStatusCode.OK)
    {
        answers[request] = (status, body);
        return this;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var key = $"{request.Method} {request.RequestUri!.AbsolutePath.Replace("/api/", "")}";
        Requests.Add((key, request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
        var (status, body) = answers.TryGetValue(key, out var answer) ? answer : (HttpStatusCode.NotFound, "");
        return new HttpResponseMessage(status) { Content = new StringContent(body) };
    }
}

public static class Services
{
    /// <summary>The Sync's own registrations (as Program.cs), with the API and the hub client faked.</summary>
    public static ServiceProvider For(Api api, Progress progress)
    {
        var services = new ServiceCollection();
        services.AddAppServices();
        services.AddSharedInfraDataRepository();
        services.AddApiClientServices();
        services.AddSingleton(new HttpClient(api) { BaseAddress = new Uri("http://127.0.0.1/api/") });
        services.AddSingleton<IHubClientAppService>(progress);
        return services.BuildServiceProvider(new ServiceProviderOptions { ValidateScopes = false });
    }
}
