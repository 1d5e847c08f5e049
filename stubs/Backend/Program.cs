// Stand-in for the product's backend server, which can't be had. It answers the requests of
// TorlaNor.Data.BackendClient BackendDataService (V1: GET paths, XML, car payload AES-encrypted) and TorlaNor.Data.BackendClient.V2 BackendDataServiceV2
// (V2: JSON POSTs, bearer tokens, next token in the "Api-Token" header) from data.json, keyed by
// serial number, car id, software file name and language; an unknown key gets an error status
// (V1, V2) or {"success": false} (V2 car data for a known token, OBD codes), which the clients
// turn into their null/false results.
// Start: dotnet Backend.dll --urls http://127.0.0.1:5080   (--data <file> for another data file)
// The app reaches it through its app.config (TorlaNor.TuningPro/src/app.config, read by TorlaNor.Data ConfigurationService):
// <torlaNorBackendRootUrl> http://127.0.0.1:5080/v1 and <torlaNorBackendRootV2Url> http://127.0.0.1:5080/v2.
// UserID and AppKey are not checked.
// V1 encoding: <EncodedXml> = Base64(IV[16] + AES-CBC/PKCS7(UTF-8 XML)), the AES key being the bytes
// of the PubKey hex the app sends (its session key, IBackendSecurityService.RandomAesKey).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;

var app = WebApplication.Create(args);
var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json")),
    new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
var v1 = app.MapGroup("/v1");
var v2 = app.MapGroup("/v2");
XNamespace ns = "http://app.vendor.example/speedapp";
XElement El(string name, params object[] content) => new(ns + name, content);
IResult Xml(XElement root, int status = 200) => Results.Text(root.ToString(SaveOptions.DisableFormatting), "application/xml", Encoding.UTF8, status);
IResult XmlError(string message) => Xml(new XElement("response", new XElement("error", message)), 404);

IResult Encoded(XElement payload, string pubKeyHex)
{
    byte[] key;
    try { key = Convert.FromHexString(pubKeyHex); } catch (FormatException) { key = []; }
    if (key.Length is not (16 or 24 or 32))
        return Xml(new XElement("response", new XElement("error", "bad PubKey")), 400);
    using var aes = Aes.Create();
    aes.Key = key;
    var iv = RandomNumberGenerator.GetBytes(16);
    var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(payload.ToString(SaveOptions.DisableFormatting)), iv);
    return Xml(new XElement("response", new XElement("EncodedXml", Convert.ToBase64String([.. iv, .. cipher]))));
}

// V1: car data with the distributor and its opening times.
v1.MapGet("/getcardata/ver/2/SerNum/{serial}/Locale/{locale}/UserID/{user}/AppKey/{appKey}/PubKey/{pubKey}", (string serial, string pubKey) =>
{
    if (!data.Products.TryGetValue(serial, out var p) || !data.Cars.TryGetValue(p.CarId, out var c))
        return XmlError("unknown serial number");
    var d = data.Distributors.GetValueOrDefault(p.Distributor);
    var dealer = d == null ? null : El("distributorInfo", El("resellerId", p.Distributor), El("company", d.Company), El("address", d.Address),
        El("zip", d.Zip), El("city", d.City), El("country", d.Country), El("website", d.Website), El("email", d.Email), El("phone", d.Phone),
        El("modulename", d.Module), El("openingTimes", El("id", d.OpeningTimes.Id), El("zone", d.OpeningTimes.Zone),
            d.OpeningTimes.Weekdays.Select(w => El("weekdays", w.Days.Select(x => El("days", x)),
                El("openingHours", El("id", w.Id), El("start", w.Start), El("end", w.End))))));
    return Encoded(El("carData", El("fahrzeugId", p.CarId), El("hersteller", c.Manufacturer), El("baureihe", c.Model), El("modell", c.Engine),
        El("hubraum", c.Displacement), El("isGtin", string.IsNullOrEmpty(p.Gtin) ? 0 : 1), El("maxLeistung", c.MaxPower),
        El("maxDrehmoment", c.MaxTorque), El("kabel", c.Cable), El("kWTuning", c.KwTuning), El("NMTuning", c.NmTuning),
        El("PSSerie", c.PsSerie), El("PSTuning", c.PsTuning), El("isOBD", p.IsObd ? 1 : 0), dealer), pubKey);
});

// V1: the config file for a serial's car (the car id must be that serial's).
v1.MapGet("/getsoftwaredata/ver/2/SerNum/{serial}/CarID/{carId}/UserID/{user}/AppKey/{appKey}/PubKey/{pubKey}", (string serial, string carId, string pubKey) =>
{
    if (!data.Products.TryGetValue(serial, out var p) || p.CarId != carId || !data.Cars.TryGetValue(carId, out var c)
        || !data.ConfigFiles.TryGetValue(c.SoftwareFileName, out var f))
        return XmlError("unknown serial number or car id");
    return Encoded(El("softwareData", El("software", new XAttribute("name", Path.GetFileNameWithoutExtension(c.SoftwareFileName)),
        new XAttribute("version", f.Version), new XAttribute("forceReset", f.ForceReset ? "1" : "0"),
        Convert.ToBase64String(Encoding.UTF8.GetBytes(f.Content)))), pubKey);
});

// V2: a token for a known serial number.
v2.MapPost("/api/external/api_token", (SerialRequest r) => data.Products.TryGetValue(r.SerialNumber ?? "", out var p)
    ? Results.Json(new { token = p.Token })
    : Results.Json(new { success = false, errorMessage = "unknown serial number" }, statusCode: 404));

// V2 calls below need a token issued above; each answer hands it on in "Api-Token". A lookup that
// finds nothing answers {"success": false} (car data, OBD codes: the clients read that flag) or 404.
string Token(HttpContext ctx)
{
    var auth = ctx.Request.Headers.Authorization.ToString();
    var token = auth.StartsWith("Bearer ") ? auth[7..] : "";
    return data.Products.Values.Any(p => p.Token == token) ? token : null;
}
IResult Authorized(HttpContext ctx, Func<object> answer)
{
    var token = Token(ctx);
    if (token == null)
        return Results.Json(new { success = false, errorMessage = "invalid token" }, statusCode: 401);
    ctx.Response.Headers["Api-Token"] = token;
    return answer() is { } body ? Results.Json(body) : Results.Json(new { success = false, errorMessage = "not found" }, statusCode: 404);
}

v2.MapPost("/softwareInstallation/carData", (HttpContext ctx, SerialRequest r) => Authorized(ctx, () =>
{
    if (!data.Products.TryGetValue(r.SerialNumber ?? "", out var p) || !data.Cars.TryGetValue(p.CarId, out var c))
        return new { success = false, errorMessage = "unknown serial number" };
    var d = data.Distributors.GetValueOrDefault(p.Distributor);
    return new Dictionary<string, object>
    {
        ["success"] = true, ["vehicleId"] = p.CarId, ["manufacturer"] = c.Manufacturer, ["model"] = c.Model, ["engine"] = c.Engine,
        ["torque"] = c.MaxTorque, ["performance_kw"] = c.KwTuning, ["performance_ps"] = c.PsTuning, ["motorIdTorlaNor"] = c.MotorIdTorlaNor,
        ["gpGroupId"] = c.GpGroupId, ["gtin"] = p.Gtin, ["isOBD"] = p.IsObd, ["isController"] = p.IsController,
        ["softwareFileName"] = c.SoftwareFileName, ["chip"] = p.Chip,
        ["distributor"] = d == null ? null : new { resellerId = p.Distributor, d.Company, d.Address, zipCode = d.Zip, d.City, d.Country,
            d.Website, d.Email, d.Phone, d.Module, d.ComboTuningXlr }
    };
}));

v2.MapPost("/softwareInstallation/softwareFileContent", (HttpContext ctx, SoftwareRequest r) => Authorized(ctx, () =>
    data.Cars.Values.Any(c => c.SoftwareFileName == r.SoftwareFileName && c.MotorIdTorlaNor == r.MotorIdTorlaNor)
        && data.ConfigFiles.TryGetValue(r.SoftwareFileName ?? "", out var f)
        ? new { success = true, configFileContent = Convert.ToBase64String(Encoding.UTF8.GetBytes(f.Content)) }
        : null));

v2.MapPost("/softwareInstallation/report", (HttpContext ctx, JsonElement report) => Authorized(ctx, () =>
{
    app.Logger.LogInformation("installation report: {Report}", report.GetRawText());
    return new { success = true };
}));

v2.MapPost("/OBDError/listAll", (HttpContext ctx, LanguageRequest r) => Authorized(ctx, () =>
    data.ObdCodes.TryGetValue(r.Language ?? "", out var list)
        ? new { success = true, version = list.Version, obdErrors = list.Codes.Select(x => new { id = x.Key, description = x.Value }) }
        : new { success = false, errorMessage = "unknown language" }));

app.Run();

record Data(Dictionary<string, Product> Products, Dictionary<string, Car> Cars, Dictionary<string, Distributor> Distributors,
    Dictionary<string, ConfigFile> ConfigFiles, Dictionary<string, ObdCodes> ObdCodes);
record Product(string Token, string CarId, string Distributor, string Gtin, bool IsObd, bool IsController, JsonElement? Chip);
record Car(string Manufacturer, string Model, string Engine, string Displacement, string MaxPower, string MaxTorque, string Cable,
    string KwTuning, string NmTuning, string PsSerie, string PsTuning, string MotorIdTorlaNor, string GpGroupId, string SoftwareFileName);
record Distributor(string Company, string Address, string Zip, string City, string Country, string Website, string Email, string Phone,
    string Module, bool ComboTuningXlr, OpeningTimes OpeningTimes);
record OpeningTimes(int Id, string Zone, Weekday[] Weekdays);
record Weekday(int[] Days, int Id, string Start, string End);
record ConfigFile(string Version, bool ForceReset, string Content);
record ObdCodes(int Version, Dictionary<string, string> Codes);
record SerialRequest(string SerialNumber);
record SoftwareRequest(string MotorIdTorlaNor, string SoftwareFileName);
record LanguageRequest(string Language);
