/*
 * Tests RequestService against a local HttpListener that answers by path. It records the last
 * request's Authorization header and body, so tests can check what was sent, and it turns
 * /status/NNN paths into that HTTP status.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using Xunit;

namespace SyveRio.Tests;

public class RequestServiceTests : IDisposable
{
    readonly HttpListener listener = new();
    readonly string baseUrl;
    string? seenAuthorization, seenBody;

    public RequestServiceTests()
    {
        // Binding port 0 makes the OS choose a free port; the probe is stopped so that
        // HttpListener can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        baseUrl = $"http://127.0.0.1:{port}";
        listener.Prefixes.Add(baseUrl + "/");
        listener.Start();
        _ = Task.Run(Serve);
    }

    // Answers by path: /status/NNN with that status, anything else 200 echoing a JSON answer.
    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            // GetContextAsync throws once Dispose closes the listener, and that ends the serving
            // loop.
            try { context = await listener.GetContextAsync(); } catch { return; }
            seenAuthorization = context.Request.Headers["Authorization"];
            seenBody = new StreamReader(context.Request.InputStream).ReadToEnd();
            var path = context.Request.Url!.AbsolutePath;
            // "/status/" is 8 characters long, so "/status/404" gives path[8..] = "404" and status
            // 404.
            var status = path.StartsWith("/status/") ? int.Parse(path[8..]) : 200;
            // A 400 answers with a JSON list of validation errors, a 200 with one error-shaped
            // object, and any other status with an empty body.
            var body = status == 400 ? "[{\"Key\":\"UserName\",\"Error\":\"Wrong user name\",\"Header\":null}]"
                : status == 200 ? "{\"Key\":\"k\",\"Error\":\"answer\"}" : "";
            context.Response.StatusCode = status;
            // A 204 gets no body or content type.
            if (status != 204)
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes);
            }
            context.Response.Close();
        }
    }

    public void Dispose() => listener.Close();

    [Fact]
    public async Task Sends_json_with_bearer_token_and_reads_the_answer()
    {
        IRequestService service = new RequestService();

        var answer = await service.PostAsync<UserModel, ErrorModel>(baseUrl + "/api/account/login", new UserModel { UserName = "ali" }, "tok");
        Assert.Equal("answer", answer.Error);
        Assert.Equal("Bearer tok", seenAuthorization);
        Assert.Contains("\"UserName\":\"ali\"", seenBody);

        await service.GetAsync<ErrorModel>(baseUrl + "/api/doctor/about", null);
        // A null token must send no Authorization header at all, and not an empty Bearer header.
        Assert.Null(seenAuthorization);
    }

    [Fact]
    public async Task Server_statuses_become_the_exceptions_callers_catch()
    {
        IRequestService service = new RequestService();

        // The body of the 400 answer is parsed into the exception's Errors list.
        var validation = await Assert.ThrowsAsync<HttpValidationException>(() => service.GetAsync<bool>(baseUrl + "/status/400"));
        Assert.Equal("Wrong user name", validation.Errors[0].Error);
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => service.PostAsync<bool>(baseUrl + "/status/401", false, "tok"));
        await Assert.ThrowsAsync<HttpNotFoundException>(() => service.DeleteAsync<bool>(baseUrl + "/status/404"));
        await Assert.ThrowsAsync<HttpNoContentException>(() => service.PutAsync<bool>(baseUrl + "/status/204", true));
        await Assert.ThrowsAsync<HttpRequestException>(() => service.GetAsync<bool>(baseUrl + "/status/500"));
    }
}
