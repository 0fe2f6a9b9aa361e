/*
 * Runs the program end to end as a user would: each test starts a backend on localhost:3333,
 * either Server or the two-route Fake, feeds Player typed commands through a redirected console
 * and checks the last screen printed. Every Run is a new session that restarts at Loading, so
 * progress carries between Runs through the server's users and playerprefs.json, which holds the
 * remembered login. Parallel runs are off because the player's state is static, Console is
 * process-wide and the port is fixed.
 */
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of the program run as a user runs it: typed commands to the player, the backend stand-in on localhost:3333.
public class JobTests : IDisposable
{
    /// <summary>
    /// The running backend, or null. Dispose clears it, so a test can call Dispose itself to free
    /// port 3333 before starting another server, and xUnit's later call then does nothing.
    /// </summary>
    WebApplication server;

    public JobTests()
    {
        // xUnit makes a new instance for each test, so every test starts with no saved prefs and
        // thus no remembered login; File.Delete does nothing when the file is absent.
        File.Delete("playerprefs.json");
    }

    public void Dispose()
    {
        if (server != null)
        {
            server.StopAsync().Wait();
            server = null;
        }
    }

    /// <summary>
    /// Player.Main reads the commands as standard input, one per line, until the input runs out;
    /// with no commands only start-up runs and one screen is printed.
    /// </summary>
    static string Run(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetIn(new StringReader(string.Join("\n", commands)));
        Console.SetOut(output);
        Player.Main(new string[0]);
        Console.SetOut(console);
        // Each screen begins with "scene: ", so the last piece is the final screen, starting with
        // the scene name.
        string[] screens = output.ToString().Split("scene: ");
        return screens[screens.Length - 1];
    }

    static string LogIn(string email, string lozinka)
    {
        // Works only when the session starts on the LogIn screen; otherwise no LogInScript is
        // found and each command is rejected as mistyped.
        return Run("type LogInScript.inputEmail " + email, "type LogInScript.inputLozinka " + lozinka, "click LogInScript.LogIn");
    }

    static string[] Firm(string email, string pretplacenDo, string mozeDaKoristi)
    {
        // Commands split into at most three words, so a value with spaces, such as the firm name,
        // arrives whole as the third word.
        return new string[]
        {
            "click AdminPanelScript.PrikaziDodajKorisnika",
            "type AdminPanelScript.inputIme Mila",
            "type AdminPanelScript.inputPrezime Milic",
            "type AdminPanelScript.inputEmail " + email,
            "type AdminPanelScript.inputLozinka mila123",
            "type AdminPanelScript.inputImeFirme Cvecara Mila",
            "type AdminPanelScript.inputPretplacenDo " + pretplacenDo,
            "type AdminPanelScript.inputMozeDaKoristi " + mozeDaKoristi,
            "click AdminPanelScript.dodajKorisnika"
        };
    }

    static WebApplication Fake(string answer, string korisnik)
    {
        // '/' answers with answer and '/prijava' with korisnik, whatever form is posted; no other
        // route exists.
        WebApplication app = WebApplication.Create();
        app.Urls.Add("http://localhost:3333");
        app.MapGet("/", () => answer);
        app.MapPost("/prijava", () => korisnik);
        app.StartAsync().Wait();
        return app;
    }

    [Fact]
    public void StartUpGoesToLogInOnlyWhenTheServerAnswersUspesnoPovezivanje()
    {
        // Nothing listens on the port yet, so start-up stays on Loading and shows the offline
        // message.
        string offline = Run();
        Assert.StartsWith("Loading\n", offline);
        Assert.Contains("okMessageGO: on\n  okTitle: System message\n  okMessageText: Server is offline\n", offline);
        server = Fake("Server se odrzava", "[]");
        Assert.Contains("okMessageText: Server se odrzava\n", Run());
        Dispose();
        server = Server.Start(new string[0]);
        Assert.StartsWith("LogIn\n", Run());
    }

    [Fact]
    public void LogInChecksItsFieldsAndSendsEachRoleToItsPanel()
    {
        server = Server.Start(new string[0]);
        Assert.Contains("okMessageText: Niste uneli email adresu\n", Run("click LogInScript.LogIn"));
        Assert.Contains("okMessageText: Niste uneli lozinku adresu\n", Run("type LogInScript.inputEmail admin@firma.rs", "click LogInScript.LogIn"));
        Assert.Contains("okMessageText: Pogresan email ili lozinka\n", LogIn("admin@firma.rs", "pogresna"));
        Assert.StartsWith("adminPanel\n", LogIn("admin@firma.rs", "admin123"));
        // Logging out makes the next session start on LogIn instead of the remembered panel, which
        // the next LogIn call needs.
        Run("click LogOut.Logout");
        Assert.StartsWith("poslodavacPanel\n", LogIn("petar@pekara.rs", "petar123"));
        Run("click LogOut.Logout");
        Assert.StartsWith("radnikPanel\n", LogIn("jovan@pekara.rs", "jovan123"));
        Run("click LogOut.Logout");
        Dispose();
        server = Fake("UspesnoPovezivanje", "[{\"ime\":\"Gost\",\"rola\":\"gost\"}]");
        string unknown = LogIn("gost@firma.rs", "gost123");
        Assert.StartsWith("LogIn\n", unknown);
        Assert.Contains("okMessageText: Nepoznata rola,javite se administratoru\n", unknown);
    }

    [Fact]
    public void RememberedLogInGoesStraightToThePanel()
    {
        server = Server.Start(new string[0]);
        LogIn("jovan@pekara.rs", "jovan123");
        Assert.StartsWith("radnikPanel\n", Run());
    }

    [Fact]
    public void LogOutGoesBackToLogInAndTheNextRunStaysThereWithTheFieldsFilled()
    {
        server = Server.Start(new string[0]);
        LogIn("admin@firma.rs", "admin123");
        Assert.StartsWith("LogIn\n", Run("click LogOut.Logout"));
        // The next session stays on LogIn, but with the last email and password filled in.
        string next = Run();
        Assert.StartsWith("LogIn\n", next);
        Assert.Contains("inputEmail: admin@firma.rs\n  inputLozinka: admin123\n", next);
    }

    [Fact]
    public void AdminPanelListsEachFirm()
    {
        server = Server.Start(new string[0]);
        string panel = LogIn("admin@firma.rs", "admin123");
        // Rows are copies of the list prefab, numbered from #1; the prefab itself is never added
        // to the script list, so it is not printed, and no #2 means one firm.
        Assert.Contains("ZaposleniScipt#1\n  imeFirme: Pekara Petrovic\n  pretplacenDo: 2030-12-31\n  mozeDaKoristi: 1\n", panel);
        Assert.DoesNotContain("ZaposleniScipt#2", panel);
    }

    [Fact]
    public void AddingAFirmChecksEachFieldThenListsItAndItsEmployerCanLogIn()
    {
        server = Server.Start(new string[0]);
        LogIn("admin@firma.rs", "admin123");
        Assert.Contains("okMessageText: Unesi ime\n", Run("click AdminPanelScript.PrikaziDodajKorisnika", "click AdminPanelScript.dodajKorisnika"));
        Assert.Contains("okMessageText: Unesite ispravni email\n", Run(Firm("mila.cvecara.rs", "2099-05-01", "1")));
        Assert.Contains("okMessageText: Datum mora da bude u formatu YYYY-MM-DD\n", Run(Firm("mila@cvecara.rs", "1.5.2099", "1")));
        Assert.Contains("okMessageText: Datum mora da bude buducnosti\n", Run(Firm("mila@cvecara.rs", "2020-05-01", "1")));
        Assert.Contains("okMessageText: Unesi 0 ili 1 da li korisnik moze da koristi\n", Run(Firm("mila@cvecara.rs", "2099-05-01", "2")));
        string panel = Run(Firm("mila@cvecara.rs", "2099-05-01", "1"));
        Assert.Contains("okMessageText: Poslodavac uspesno dodat\n", panel);
        // The new firm is the second row, and no #3 shows that the rejected attempts added
        // nothing.
        Assert.Contains("ZaposleniScipt#2\n  imeFirme: Cvecara Mila\n  pretplacenDo: 2099-05-01\n  mozeDaKoristi: 1\n", panel);
        Assert.DoesNotContain("ZaposleniScipt#3", panel);
        Run("click LogOut.Logout");
        Assert.StartsWith("poslodavacPanel\n", LogIn("mila@cvecara.rs", "mila123"));
    }

    [Fact]
    public void ChangingAFirmFillsTheFormFromTheServerAndListsTheNewValues()
    {
        server = Server.Start(new string[0]);
        LogIn("admin@firma.rs", "admin123");
        // Clicking izmeni on the row fills the form with the firm's data from the server and
        // labels the submit button Izmeni.
        string form = Run("click ZaposleniScipt#1.izmeni");
        Assert.Contains("korisnikInformacije: on\n  inputIme: Petar\n  inputPrezime: Petrovic\n  inputEmail: petar@pekara.rs\n  inputLozinka: petar123\n  inputImeFirme: Pekara Petrovic\n  inputPretplacenDo: 2030-12-31\n  inputMozeDaKoristi: 1\n  dugmeTekst: Izmeni\n", form);
        // The form is opened again because each session restarts; only three fields are retyped,
        // the rest keep their loaded values, and the same submit button now changes the firm
        // instead of adding one.
        string panel = Run("click ZaposleniScipt#1.izmeni", "type AdminPanelScript.inputImeFirme Pekara Zito", "type AdminPanelScript.inputPretplacenDo 2099-01-31", "type AdminPanelScript.inputMozeDaKoristi 0", "click AdminPanelScript.dodajKorisnika");
        Assert.Contains("okMessageText: Poslodavac uspesno izmenjen\n", panel);
        Assert.Contains("ZaposleniScipt#1\n  imeFirme: Pekara Zito\n  pretplacenDo: 2099-01-31\n  mozeDaKoristi: 0\n", panel);
        Assert.DoesNotContain("ZaposleniScipt#2", panel);
    }

    [Fact]
    public void DeletingAFirmAsksFirstAndTheListIsEmptyAfterTheLast()
    {
        server = Server.Start(new string[0]);
        LogIn("admin@firma.rs", "admin123");
        Run(Firm("mila@cvecara.rs", "2099-05-01", "1"));
        // setAnswer gets its argument from the third word, converted to its parameter type; answer
        // 2 closes the dialog, leaves its question text and keeps the row.
        string kept = Run("click ZaposleniScipt#2.obrisi", "click globalScript.setAnswer 2");
        Assert.Contains("yesNoMessageGO: off\n  yesNoTitle: System info\n  yesNoMessageText: Da li ste sigurni da zelite da obrisete firmu: Cvecara Mila ?\n", kept);
        Assert.Contains("ZaposleniScipt#2\n  imeFirme: Cvecara Mila\n", kept);
        string deleted = Run("click ZaposleniScipt#2.obrisi", "click globalScript.setAnswer 1");
        Assert.Contains("okMessageText: Poslodavac uspesno obrisan\n", deleted);
        Assert.Contains("ZaposleniScipt#1\n  imeFirme: Pekara Petrovic\n", deleted);
        Assert.DoesNotContain("ZaposleniScipt#2", deleted);
        string empty = Run("click ZaposleniScipt#1.obrisi", "click globalScript.setAnswer 1");
        Assert.Contains("okMessageText: Nema registrovanih korisnika\n", empty);
        Assert.DoesNotContain("ZaposleniScipt", empty);
        // One more session starts up with no firms left; globalScript.instance is static, so its
        // data can still be read after Player.Main returns.
        Run();
        Assert.Empty(globalScript.instance.korisnik.poslodavci);
    }
}
