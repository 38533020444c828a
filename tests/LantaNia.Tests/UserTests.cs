/*
 * Tests the client app's user flows against an API server running in the same process, whose JSON
 * state the tests read back directly. The flows covered are registration and login, trip requests,
 * tokens after a second sign-in, refused logins and emails, FCM token saving, password resets, and
 * the encryption round trip. The tests share the global Gbl state, so most of them first set up
 * the user they need, through TestApp or by replacing Gbl.User.Model.
 */
using LantaNia.AppModel;
using LantaNia.AppServices;
using LantaNia.Server;

namespace LantaNia.Tests;

public class UserTests
{
    /// <summary>
    /// Finds the server's stored client by email; First throws when none matches, so a client that
    /// never reached the server fails the test.
    /// </summary>
    static System.Text.Json.Nodes.JsonNode ServerClient(string email) =>
        ApiServer.State["Clients"]!.AsArray().First(c => (string?)c!["Email"] == email)!;

    [Fact]
    public async Task ANewClientRegistersLogsInAndIsStored()
    {
        string email = await TestApp.Register();

        Assert.Equal(email, Gbl.User.Model.Email);
        Assert.Equal("NEW RIDER", Gbl.User.Model.Name);
        Assert.True(Gbl.User.Model.Id > 2);
        Assert.True(await Gbl.User.IsLogged());
        await Gbl.User.Read();
        Assert.Equal(email, Gbl.User.Model.Email);

        await Gbl.FeeParams.CheckSvrVer();
        Gbl.Trip.Clear();
        Gbl.Trip.Model.IsFreeDropoff = true;
        Gbl.Trip.Model.AddressToPickup = "CALLE 1";
        Gbl.Trip.Model.PriceTotal = 9800;
        string resp = await Gbl.Trip.HttpAskTrip();
        Assert.Equal($"SERVICIO # {Gbl.Trip.Model.id} REGISTRADO, ESPERE ASIGANACIÓN DE VEHICULO.", resp);
        // Looks up the trip the server stored under the id the app received, showing the request
        // arrived and is tied to the logged-in client.
        var trip = ApiServer.State["Trips"]!.AsArray().First(t => (long)t!["id"]! == Gbl.Trip.Model.id)!;
        Assert.Equal(Gbl.User.Model.Id, (int)trip["ClientId"]!);

        // Each new client gets a password of its own.
        Assert.NotEqual((string?)ServerClient(email)["Password"], (string?)ServerClient(await TestApp.Register())["Password"]);
    }

    [Fact]
    public async Task ASecondSignInSendsTheNewUsersToken()
    {
        await TestApp.LogInRider();
        await TestApp.LogInPartner();

        // After a rider and then a partner sign in, the token decrypts to the partner's email and
        // password joined by semicolons, so it follows the latest login.
        Assert.StartsWith("hotel@example.com;hotel-pass-2;", Gbl.DecryptString(await Gbl.GetCurToken()));
    }

    [Fact]
    public async Task AWrongPasswordOrAnUsedEmailIsRefusedWithTheServersAnswer()
    {
        _ = TestApp.Window;
        Gbl.User.Model = new AppUserModel { Email = "ana@example.com", Password = "wrong" };
        string resp = await Gbl.User.ReadFromServer();
        Assert.Contains(JsonHelper.JsonRespFalse, resp);
        // A refused login leaves the model's id at zero.
        Assert.Equal(0, Gbl.User.Model.Id);

        Gbl.User.Model = new AppUserModel { Email = "ana@example.com" };
        Assert.Contains(JsonHelper.JsonRespFalse, await Gbl.User.SaveToServer());
    }

    [Fact]
    public async Task TheFcmTokenAndAPasswordResetReachTheServersClient()
    {
        string email = await TestApp.Register();
        // Kept so the test can show that the reset changes the stored password.
        string password = Gbl.User.Model.Password;

        Gbl.User.Model.App_FCM_Token = "fcm-token-1";
        Assert.True(JsonHelper.IsSuccessTrue(await Gbl.User.SaveFCMToken()));
        Assert.Equal("fcm-token-1", (string?)ServerClient(email)["App_FCM_Token"]);

        Assert.True(JsonHelper.IsSuccessTrue(await Gbl.User.ResetPwFromServer()));
        Assert.NotEqual(password, (string?)ServerClient(email)["Password"]);
    }

    [Fact]
    public void DecryptGivesBackWhatEncryptTookAndLeavesOtherTextAlone()
    {
        Assert.Equal("ana@example.com;pw;42", Gbl.DecryptString(Gbl.EncryptString("ana@example.com;pw;42")));
        // Text that isn't valid Base64 comes back unchanged instead of throwing.
        Assert.Equal("not base64!", Gbl.DecryptString("not base64!"));
    }
}
