// Stand-in for the company's API server, which cannot be had here: a small ASP.NET minimal API with
// the actions the app posts to. Its state is kept in memory, seeded at start from seed.json, and
// every answer is computed from that state and the request.
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LantaNia.Server;

public static class ApiServer
{
    public static JsonObject State { get; private set; } = new();
    public static List<string> ErrorLog { get; } = new();

    static readonly object Gate = new();
    static readonly JsonSerializerOptions Compact = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static JsonArray Clients => State["Clients"]!.AsArray();
    static JsonArray Trips => State["Trips"]!.AsArray();
    static JsonArray Zones => State["Zones"]!.AsArray();

    static readonly Dictionary<string, Func<IFormCollection, JsonNode?>> Actions = new()
    {
        ["Client/GetClient"] = f => Client(f).DeepClone(),
        ["Client/SaveClient"] = SaveClient,
        ["Client/SaveFCMToken"] = f => { Client(f)["App_FCM_Token"] = (string?)f["FCMToken"]; return "OK"; },
        ["Client/ResetPassword"] = ResetPassword,
        ["Client/LogError"] = f => { ErrorLog.Add((string?)f["Message"] ?? ""); Console.WriteLine("LogError: " + f["Message"]); return ErrorLog.Count; },
        ["Fees/GetFeesVer"] = f => Fees(f)["Version"]!.DeepClone(),
        ["Fees/GetFeesGrl"] = f => Fees(f).DeepClone(),
        ["Fees/GetFeesByCarType"] = f => { Client(f); return State["CarTypes"]!.DeepClone(); },
        ["Fees/GetFeesHolydays"] = f => { Client(f); return State["Holidays"]!.DeepClone(); },
        ["Trip/AskTrip"] = AskTrip,
        ["Trip/GetTrip"] = GetTrip,
        ["Trip/GetTripsList"] = f => new JsonArray(VisibleTrips(Client(f)).Select(t => t.DeepClone()).ToArray()),
        ["Trip/DispatchTrip"] = DispatchTrip,
        ["Trip/CancelTrip"] = CancelTrip,
        ["Trip/FinishTrip"] = f => SetStatus(Trip(f), "FINISH"),
        ["Trip/GetStatus"] = GetStatus,
        ["Turns/GetZoneTurns"] = GetZoneTurns,
        ["Turns/ResetZoneTurns"] = ResetZoneTurns,
    };

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.ClearProviders();
        var app = builder.Build();
        State = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")))!.AsObject();
        foreach (var action in Actions)
        {
            app.MapPost("/api/" + action.Key, async (HttpRequest request) =>
            {
                IFormCollection form = await request.ReadFormAsync();
                lock (Gate)
                    return Results.Text(Answer(action.Value, form), "application/json");
            });
        }
        return app;
    }

    public static void Main(string[] args) => Build(args).Run();

    static string Answer(Func<IFormCollection, JsonNode?> action, IFormCollection form)
    {
        JsonObject answer;
        try
        {
            answer = new JsonObject { ["success"] = "true", ["data"] = action(form) };
        }
        catch (Exception ex)
        {
            answer = new JsonObject { ["success"] = "false", ["data"] = ex.Message };
        }
        return answer.ToJsonString(Compact);
    }

    /// <summary>
    /// The client whose email and password the token holds; the token is only good on its day.
    /// </summary>
    static JsonObject Client(IFormCollection form)
    {
        string[] parts = Decrypt((string?)form["Token"] ?? "").Split(';');
        if (parts.Length != 3 || parts[2] != DateTime.Now.DayOfYear.ToString())
            throw new InvalidOperationException("invalid token");
        JsonObject? client = Clients.Select(c => c!.AsObject()).FirstOrDefault(c => (string?)c["Email"] == parts[0]);
        if (client == null || (string?)client["Password"] != parts[1])
            throw new InvalidOperationException("wrong email or password");
        return client;
    }

    static string Decrypt(string token)
    {
        try
        {
            using Aes aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes((string)State["CryptoKey"]!);
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(token), new byte[16]));
        }
        catch (Exception)
        {
            return "";
        }
    }

    static JsonNode? SaveClient(IFormCollection form)
    {
        JsonObject given = JsonNode.Parse((string?)form["Client"] ?? "{}")!.AsObject();
        if ((int?)given["Id"] is null or <= 0)
        {
            string email = ((string?)given["Email"] ?? "").Trim();
            if (!MailAddress.TryCreate(email, out MailAddress? address) || address.Address != email)
                throw new InvalidOperationException("invalid email");
            if (Clients.Any(c => (string?)c!["Email"] == email))
                throw new InvalidOperationException("email already registered");
            int id = Clients.Max(c => (int)c!["Id"]!) + 1;
            given["Id"] = id;
            // A new client is a rider of the office whose fees the server holds.
            given["OfficeId"] = State["Fees"]![0]!["OfficeId"]!.DeepClone();
            given["IsPartner"] = false;
            Clients.Add(given);
            return id;
        }
        JsonObject client = Client(form);
        if ((int?)client["Id"] != (int?)given["Id"])
            throw new InvalidOperationException("not your client");
        foreach (var field in given.ToList())
            if (field.Key != "Id" && field.Key != "IsPartner" && field.Key != "OfficeId")
                client[field.Key] = field.Value?.DeepClone();
        return (int?)client["Id"];
    }

    static JsonNode? ResetPassword(IFormCollection form)
    {
        JsonObject? client = Clients.Select(c => c!.AsObject()).FirstOrDefault(c => (string?)c["Email"] == (string?)form["Email"]);
        if (client == null)
            throw new InvalidOperationException("unknown email");
        string password = Convert.ToHexString(RandomNumberGenerator.GetBytes(5)).ToLowerInvariant();
        client["Password"] = password;
        Console.WriteLine($"Mail to {client["Email"]}: your new password is {password}");
        return "OK";
    }

    static JsonObject Fees(IFormCollection form)
    {
        JsonObject client = Client(form);
        int office = int.TryParse(form["pOfficeId"], out int o) && o > 0 ? o : (int)client["OfficeId"]!;
        return State["Fees"]!.AsArray().Select(x => x!.AsObject()).FirstOrDefault(x => (int)x["OfficeId"]! == office)
            ?? throw new InvalidOperationException("no fees for office " + office);
    }

    static JsonNode? AskTrip(IFormCollection form)
    {
        JsonObject client = Client(form);
        JsonObject trip = JsonNode.Parse((string?)form["Trip"] ?? "{}")!.AsObject();
        long id = Trips.Count == 0 ? 1 : Trips.Max(t => (long)t!["id"]!) + 1;
        trip["id"] = id;
        trip["ClientId"] = client["Id"]!.DeepClone();
        trip["ClientName"] = client["Name"]?.DeepClone();
        trip["OfficeId"] = client["OfficeId"]!.DeepClone();
        trip["Status"] = "PENDING";
        Trips.Add(trip);
        return id;
    }

    /// <summary>
    /// A client sees its own trips; a partner every trip of its office.
    /// </summary>
    static IEnumerable<JsonObject> VisibleTrips(JsonObject client) =>
        Trips.Select(t => t!.AsObject()).Where(t => (bool)client["IsPartner"]!
            ? (int)t["OfficeId"]! == (int)client["OfficeId"]!
            : (int)t["ClientId"]! == (int)client["Id"]!);

    static JsonObject Trip(IFormCollection form)
    {
        long.TryParse(form["TripId"], out long id);
        return VisibleTrips(Client(form)).FirstOrDefault(t => (long)t["id"]! == id) ?? throw new InvalidOperationException("no trip " + form["TripId"]);
    }

    static JsonNode? GetTrip(IFormCollection form)
    {
        if (string.IsNullOrEmpty(form["TripId"]))
            return (VisibleTrips(Client(form)).LastOrDefault() ?? throw new InvalidOperationException("no trips")).DeepClone();
        return Trip(form).DeepClone();
    }

    static JsonNode? SetStatus(JsonObject trip, string status)
    {
        trip["Status"] = status;
        return trip["id"]!.DeepClone();
    }

    static JsonNode? DispatchTrip(IFormCollection form)
    {
        if (!(bool)Client(form)["IsPartner"]!)
            throw new InvalidOperationException("only partners dispatch");
        JsonObject trip = Trip(form);
        JsonObject driver = Drivers().FirstOrDefault(d => d["DriverId"]!.ToString() == form["DriverId"])
            ?? throw new InvalidOperationException("no vehicle " + form["DriverId"]);
        trip["DriverId"] = driver["DriverId"]!.DeepClone();
        trip["DriverName"] = driver["DriverName"]!.DeepClone();
        return SetStatus(trip, "DISPATCHED");
    }

    static JsonNode? CancelTrip(IFormCollection form)
    {
        JsonObject trip = Trip(form);
        if (!((string)State["StatusCancel"]!).Split(',').Contains((string?)trip["Status"]))
            throw new InvalidOperationException("a trip " + trip["Status"] + " can't be cancelled");
        return SetStatus(trip, "CANCELED");
    }

    static IEnumerable<JsonObject> Drivers() => Zones.SelectMany(z => z!["Drivers"]!.AsArray()).Select(d => d!.AsObject());

    /// <summary>
    /// The trip's status and driver, with the driver's distance in km to the pickup, the trip's
    /// first stop.
    /// </summary>
    static JsonNode? GetStatus(IFormCollection form)
    {
        JsonObject trip = Trip(form);
        JsonObject? driver = Drivers().FirstOrDefault(d => (long)d["DriverId"]! == ((long?)trip["DriverId"] ?? 0));
        JsonNode? pickup = trip["Stops_"]?.AsArray().FirstOrDefault();
        double distance = driver == null || pickup == null ? 0
            : Km((double)driver["Lat"]!, (double)driver["Lng"]!, (double)pickup["Lat"]!, (double)pickup["Lng"]!);
        return new JsonObject
        {
            ["TripId"] = trip["id"]!.DeepClone(),
            ["DriverId"] = driver?["DriverId"]!.DeepClone() ?? 0,
            ["Status"] = trip["Status"]!.DeepClone(),
            ["DriverDistance"] = Math.Round(distance, 2),
            ["DriverName"] = driver?["DriverName"]!.DeepClone() ?? "",
            ["DriverLoc"] = driver == null ? "" : $"{driver["Lat"]},{driver["Lng"]}",
        };
    }

    static JsonNode? GetZoneTurns(IFormCollection form)
    {
        Client(form);
        JsonObject loc = JsonNode.Parse((string?)form["GpsLoc"] ?? "{}")!.AsObject();
        double lat = (double)loc["Lat"]!, lng = (double)loc["Lng"]!;
        JsonObject zone = Zones.Select(z => z!.AsObject())
            .FirstOrDefault(z => Km(lat, lng, (double)z["Lat"]!, (double)z["Lng"]!) <= (double)z["RadiusKm"]!)
            ?? throw new InvalidOperationException("no zone here");
        var turns = zone["Drivers"]!.AsArray().Select(d => d!.AsObject())
            .Select(d => (d, km: Km(lat, lng, (double)d["Lat"]!, (double)d["Lng"]!)))
            .OrderBy(x => x.km)
            .Select(x => new JsonObject
            {
                ["Name"] = zone["Name"]!.DeepClone(),
                ["Id"] = zone["Id"]!.DeepClone(),
                ["DriverId"] = x.d["DriverId"]!.ToString(),
                ["DriverName"] = x.d["DriverName"]!.DeepClone(),
                ["Turn"] = x.d["Turn"]!.ToString(),
                ["Distance"] = x.km.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture),
                ["updated_at"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            });
        return new JsonArray(turns.ToArray());
    }

    static JsonNode? ResetZoneTurns(IFormCollection form)
    {
        Client(form);
        JsonObject zone = Zones.Select(z => z!.AsObject()).FirstOrDefault(z => z["Id"]!.ToString() == form["ZoneId"])
            ?? throw new InvalidOperationException("no zone " + form["ZoneId"]);
        var drivers = zone["Drivers"]!.AsArray().Select(d => d!.AsObject()).OrderBy(d => (int)d["Turn"]!).ToList();
        for (int i = 0; i < drivers.Count; i++)
            drivers[i]["Turn"] = i + 1;
        return drivers.Count;
    }

    static double Km(double lat1, double lng1, double lat2, double lng2)
    {
        double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLng = (lng2 - lng1) * r;
        double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin(dLng / 2), 2);
        return 6371 * 2 * Math.Asin(Math.Sqrt(a));
    }
}
