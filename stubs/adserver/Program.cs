// Stand-in for the game studio's ad-config/promo server and for the connectivity check the game
// makes against www.google.com. The game runs with http_proxy=http://127.0.0.1:8765, so its
// requests arrive here in proxy form ("GET http://www.google.com/") and Kestrel sets Request.Host
// to the named host. Answers:
//   GET  /                  any host: 200 "ok" (DockyardAdSettings.hasConnection())
//   POST /ads/all/          form gid, width, height, ar, ori, last_promo, os, testing:
//                           {banner, interstitial, reward} from ads.json, plus
//                           promo = {valid, url, ex_ico_url, store, time}
//   GET  /promo/image.png   blank placeholder PNG (promo image)
//   GET  /promo/close.png   blank placeholder PNG (promo close icon)
// promo.time is in Unix seconds. The game stores the time of the promo it showed (PlayerPrefs
// "LastPromoView") and posts it back as last_promo; valid is false once last_promo >= time.
// Port: --port N (or a bare number) or ADSERVER_PORT, default 8765.
// Data file: --data PATH or ADSERVER_DATA, default ads.json beside the program.
using System.Buffers.Binary;
using System.IO.Compression;
using System.Net;
using System.Text.Json.Nodes;

int port = 8765;
string dataPath = Path.Combine(AppContext.BaseDirectory, "ads.json");

if (int.TryParse(Environment.GetEnvironmentVariable("ADSERVER_PORT"), out int envPort)) port = envPort;
if (Environment.GetEnvironmentVariable("ADSERVER_DATA") is { Length: > 0 } envData) dataPath = envData;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
    else if (args[i] == "--data" && i + 1 < args.Length) dataPath = args[++i];
    else if (int.TryParse(args[i], out int p)) port = p;
}
dataPath = Path.GetFullPath(dataPath);

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
var app = builder.Build();

// Connectivity check: any host, any small body.
app.MapGet("/", () => Results.Text("ok"));

app.MapPost("/ads/all/", async (HttpRequest req) =>
{
    long lastPromo = 0;
    if (req.HasFormContentType)
    {
        var form = await req.ReadFormAsync();
        long.TryParse(form["last_promo"].ToString(), out lastPromo);
    }

    var data = JsonNode.Parse(await File.ReadAllTextAsync(dataPath))!.AsObject();
    var answer = new JsonObject();
    foreach (var key in new[] { "banner", "interstitial", "reward" })
    {
        if (data[key] is JsonNode section) answer[key] = section.DeepClone();
    }

    if (data["promo"] is JsonObject promo)
    {
        long time = promo["time"]!.GetValue<long>();
        string host = req.Host.HasValue ? req.Host.Value! : "promo.studio.example";
        answer["promo"] = new JsonObject
        {
            ["valid"] = lastPromo < time,
            ["url"] = $"http://{host}/promo/image.png",
            ["ex_ico_url"] = $"http://{host}/promo/close.png",
            ["store"] = promo["store"]?.GetValue<string>() ?? "",
            ["time"] = time,
        };
    }
    return Results.Text(answer.ToJsonString(), "application/json");
});

app.MapGet("/promo/image.png", () => Results.Bytes(PromoPng("image", 480, 320, 0xDD), "image/png"));
app.MapGet("/promo/close.png", () => Results.Bytes(PromoPng("close_icon", 48, 48, 0xFF), "image/png"));

app.Lifetime.ApplicationStarted.Register(() =>
    Console.WriteLine($"ad server listening on http://127.0.0.1:{port} (data: {dataPath})"));
app.Run();

// A blank PNG whose size comes from ads.json promo.<key>.{width,height}, else the defaults.
byte[] PromoPng(string key, int width, int height, byte grey)
{
    try
    {
        var size = JsonNode.Parse(File.ReadAllText(dataPath))?["promo"]?[key];
        if (size?["width"] is JsonNode w) width = w.GetValue<int>();
        if (size?["height"] is JsonNode h) height = h.GetValue<int>();
    }
    catch (Exception) { /* keep the defaults */ }
    return Png.Blank(width, height, grey);
}

// Minimal PNG writer: 8-bit RGBA, one opaque grey colour, zlib-compressed scanlines.
static class Png
{
    static readonly uint[] CrcTable = Enumerable.Range(0, 256).Select(n =>
    {
        uint c = (uint)n;
        for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
        return c;
    }).ToArray();

    public static byte[] Blank(int width, int height, byte grey)
    {
        var raw = new byte[height * (1 + width * 4)];
        for (int y = 0; y < height; y++)
        {
            int row = y * (1 + width * 4);
            raw[row] = 0; // filter: none
            for (int x = 0; x < width; x++)
            {
                int p = row + 1 + x * 4;
                raw[p] = raw[p + 1] = raw[p + 2] = grey;
                raw[p + 3] = 0xFF;
            }
        }
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal, leaveOpen: true)) zs.Write(raw);

        var ihdr = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(0), width);
        BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
        ihdr[8] = 8;  // bit depth
        ihdr[9] = 6;  // colour type RGBA
        // compression, filter, interlace: 0

        var png = new MemoryStream();
        png.Write([0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A]);
        Chunk(png, "IHDR", ihdr);
        Chunk(png, "IDAT", z.ToArray());
        Chunk(png, "IEND", []);
        return png.ToArray();
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        var head = new byte[8];
        BinaryPrimitives.WriteInt32BigEndian(head, data.Length);
        for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
        s.Write(head);
        s.Write(data);
        uint crc = 0xFFFFFFFFu;
        foreach (byte b in head.AsSpan(4)) crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
        foreach (byte b in data) crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
        var tail = new byte[4];
        BinaryPrimitives.WriteUInt32BigEndian(tail, crc ^ 0xFFFFFFFFu);
        s.Write(tail);
    }
}
