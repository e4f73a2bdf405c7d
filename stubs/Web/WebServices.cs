// Stand-in for the two outside web services the game's scripts call: the remote-config web app
// (a spreadsheet script: GET /macros/s/{script}/exec?ssid=K&sheet=N&action=GetData answers the rows
// of sheets/K/N.csv as a JSON array of objects keyed by the header row) and the analytics
// collector (GET /collect prints the hit's parameters and answers 200).
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class WebServices
{
    /// <summary>The app listening at url (e.g. http://127.0.0.1:5080; port 0 takes a free one).</summary>
    public static WebApplication Create(string url)
    {
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        var app = builder.Build();
        app.MapGet("/macros/s/{script}/exec", (string ssid, string sheet) =>
        {
            string path = Path.Combine(AppContext.BaseDirectory, "sheets", ssid ?? "", (sheet ?? "") + ".csv");
            if (!File.Exists(path)) return Results.NotFound("No sheet " + sheet + " in " + ssid);
            var rows = File.ReadAllLines(path).Where(line => line.Trim() != "").Select(line => line.Split(',')).ToList();
            return Results.Json(rows.Skip(1).Select(row => rows[0].Select((key, i) => (key, value: i < row.Length ? row[i] : ""))
                .ToDictionary(cell => cell.key, cell => cell.value)));
        });
        app.MapGet("/collect", (HttpRequest request) =>
        {
            Console.WriteLine("collect: " + string.Join(" ", request.Query.Select(q => q.Key + "=" + q.Value)));
            return Results.Ok();
        });
        return app;
    }

    public static void Main(string[] args) => Create(args.FirstOrDefault() ?? "http://127.0.0.1:5080").Run();
}
