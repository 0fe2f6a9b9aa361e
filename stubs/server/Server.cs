// Stands in for the program's backend: the seven routes that the scripts call, on http://localhost:3333,
// with its users kept in memory, read at start from korisnici.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;

public class Server
{
    static string[] korisnikPolja = { "ime", "prezime", "email", "lozinka", "rola" };
    static string[] firmaPolja = { "ime_firme", "pretplacen_do", "moze_da_koristi" };
    static string[] poslodavacPolja = { "ime", "prezime", "email", "lozinka", "ime_firme", "pretplacen_do", "moze_da_koristi" };

    public static void Main(string[] args)
    {
        Start(args).WaitForShutdown();
    }

    public static WebApplication Start(string[] args)
    {
        string podaci = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "korisnici.json"));
        List<Dictionary<string, string>> korisnici = JsonSerializer.Deserialize<List<Dictionary<string, string>>>(podaci);
        WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
        builder.WebHost.UseUrls("http://localhost:3333");
        WebApplication app = builder.Build();
        app.MapGet("/", () => "UspesnoPovezivanje");
        app.MapPost("/prijava", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            return Izaberi(korisnici, k => Vrednost(k, "email") == form["email"].ToString() && Vrednost(k, "lozinka") == form["lozinka"].ToString(), korisnikPolja);
        });
        app.MapGet("/admin", () => Izaberi(korisnici, k => Vrednost(k, "rola") == "poslodavac", firmaPolja));
        app.MapPost("/admin/dodajPoslodavca", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            Dictionary<string, string> poslodavac = new Dictionary<string, string>();
            poslodavac["rola"] = "poslodavac";
            Upisi(poslodavac, form);
            korisnici.Add(poslodavac);
            return "Uspesno";
        });
        app.MapPost("/admin/ucitajPodatkeOPoslodavcu", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            return Izaberi(korisnici, k => Vrednost(k, "ime_firme") == form["ime_firme"].ToString(), poslodavacPolja);
        });
        app.MapPost("/admin/izmeniPoslodavca", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            for (int i = 0; i < korisnici.Count; i++)
            {
                if (Vrednost(korisnici[i], "ime_firme") == form["ime_firme_staro"].ToString())
                {
                    Upisi(korisnici[i], form);
                }
            }
            return "Uspesno";
        });
        app.MapPost("/admin/obrisiPoslodavca", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            korisnici.RemoveAll(k => Vrednost(k, "ime_firme") == form["ime_firme"].ToString());
            return "Uspesno";
        });
        app.StartAsync().Wait();
        return app;
    }

    static string Vrednost(Dictionary<string, string> korisnik, string polje)
    {
        string vrednost;
        return korisnik.TryGetValue(polje, out vrednost) ? vrednost : "";
    }

    static void Upisi(Dictionary<string, string> korisnik, IFormCollection form)
    {
        for (int i = 0; i < poslodavacPolja.Length; i++)
        {
            korisnik[poslodavacPolja[i]] = form[poslodavacPolja[i]].ToString();
        }
    }

    static List<Dictionary<string, string>> Izaberi(List<Dictionary<string, string>> korisnici, Func<Dictionary<string, string>, bool> uslov, string[] polja)
    {
        List<Dictionary<string, string>> izabrani = new List<Dictionary<string, string>>();
        for (int i = 0; i < korisnici.Count; i++)
        {
            if (uslov(korisnici[i]))
            {
                Dictionary<string, string> deo = new Dictionary<string, string>();
                for (int j = 0; j < polja.Length; j++)
                {
                    deo[polja[j]] = Vrednost(korisnici[i], polja[j]);
                }
                izabrani.Add(deo);
            }
        }
        return izabrani;
    }
}
