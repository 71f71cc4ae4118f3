// Stand-in for the app's web service (GALNORELService.svc): it serves the options from options.json,
// "renders" a video as a short text header followed by the photo, and checks purchases with the
// billing stand-in's plain signature rule. State is kept in memory.
using System.Collections.Concurrent;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Utils;

const string BaseUrl = "/GALNORELService.svc";
const int RenderMilliseconds = 3000;

var videos = new ConcurrentDictionary<string, Video>();
string optionsJson;
using (var stream = typeof(Video).Assembly.GetManifestResourceStream("options.json"))
using (var reader = new StreamReader(stream))
{
    optionsJson = reader.ReadToEnd();
}

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

// Every call must carry a valid Token and Salt.
app.Use(async (context, next) =>
{
    if (!IsTokenValid(context.Request.Headers["Token"], context.Request.Headers["Salt"]))
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }
    await next();
});

app.MapPost(BaseUrl + "/GetOptions", async (HttpRequest request) =>
{
    var photo = await ReadBodyAsync(request);
    return photo.Length == 0 ? Results.BadRequest() : Results.Text(optionsJson, "application/json");
});

app.MapPost(BaseUrl + "/CreateVideo", async (HttpRequest request) =>
{
    var photo = await ReadBodyAsync(request);
    Dictionary<string, string> options;
    try
    {
        options = JsonSerializer.Deserialize<Dictionary<string, string>>(request.Headers["Options"].ToString());
    }
    catch (JsonException)
    {
        options = null;
    }
    if (photo.Length == 0 || options == null)
    {
        return Results.BadRequest();
    }

    var id = Guid.NewGuid().ToString();
    videos[id] = new Video(photo, options, DateTime.UtcNow.AddMilliseconds(RenderMilliseconds));
    return Results.Text(id);
});

app.MapPost(BaseUrl + "/CurrentWaitTime", () => Results.Json(RenderMilliseconds));

app.MapPost(BaseUrl + "/GetVideo", async (HttpRequest request) =>
{
    var id = Encoding.UTF8.GetString(await ReadBodyAsync(request)).Trim();
    if (!videos.TryGetValue(id, out var video))
    {
        return Results.NotFound();
    }
    if (DateTime.UtcNow < video.ReadyAt)
    {
        return Results.Ok();
    }

    // The rendering: a header naming the program text and the options, then the photo.
    var header = new StringBuilder("GALNOREL video\n");
    foreach (var option in video.Options)
    {
        header.Append(option.Key).Append('=').Append(option.Value).Append('\n');
    }
    header.Append('\n');
    var bytes = Encoding.UTF8.GetBytes(header.ToString()).Concat(video.Photo).ToArray();
    return Results.Bytes(bytes, "application/octet-stream");
});

app.MapPost(BaseUrl + "/Verify", async (HttpRequest request) =>
{
    var verified = false;
    try
    {
        var purchase = JsonSerializer.Deserialize<Dictionary<string, string>>(await ReadBodyAsync(request));
        if (purchase != null && purchase.TryGetValue("signedData", out var signedData) && signedData != null
            && purchase.TryGetValue("signature", out var signature))
        {
            verified = signature == Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(signedData)));
        }
    }
    catch (JsonException) { }
    return Results.Json(verified);
});

app.Run();

static async Task<byte[]> ReadBodyAsync(HttpRequest request)
{
    using (var body = new MemoryStream())
    {
        await request.Body.CopyToAsync(body);
        return body.ToArray();
    }
}

/// <summary>
/// True when the token decrypts, with the UTC day as key (the day before too, for calls made
/// around midnight) and the salt, to a yyyyMMddHHmmss timestamp followed by a device id.
/// </summary>
static bool IsTokenValid(string token, string salt)
{
    if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(salt))
    {
        return false;
    }
    foreach (var day in new[] { DateTime.UtcNow, DateTime.UtcNow.AddDays(-1) })
    {
        try
        {
            using (var aes = Crypto.CreateAes(day.ToString("yyyyMMdd"), Convert.FromBase64String(salt)))
            using (var decryptor = aes.CreateDecryptor())
            {
                var cipher = Convert.FromBase64String(token);
                var text = Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
                if (text.Length > 14
                    && DateTime.TryParseExact(text.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                {
                    return true;
                }
            }
        }
        catch (Exception e) when (e is FormatException || e is CryptographicException) { }
    }
    return false;
}

/// <summary>
/// A video asked for: its photo, the chosen options (with PROGRAM_TEXT) and when it is ready.
/// </summary>
record Video(byte[] Photo, Dictionary<string, string> Options, DateTime ReadyAt);
