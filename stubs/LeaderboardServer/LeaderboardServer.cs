// Stand-in for the game's score server: the best score of each device, kept in memory, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class LeaderboardServer
{
    /// <summary>
    /// How many of the best scores are listed; a device below them is out of the ranking.
    /// </summary>
    const int Listed = 100;

    public static void Main(string[] args) => Start(int.Parse(args[0])).WaitForShutdown();

    public static WebApplication Start(int port)
    {
        var entries = new List<Entry>();
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        var app = builder.Build();
        app.Urls.Add($"http://127.0.0.1:{port}");

        // The body is read whatever its content type: the game posts its JSON as bytes.
        app.MapPost("/highscores", async (HttpRequest request) =>
        {
            var posted = JsonSerializer.Deserialize<Entry>(await new StreamReader(request.Body).ReadToEndAsync());

            lock (entries)
            {
                var entry = entries.Find(e => e.deviceHash == posted.deviceHash);

                if (entry == null)
                {
                    entries.Add(entry = posted);
                }

                entry.score = Math.Max(entry.score, posted.score);
                entry.nick = posted.nick;
                entry.country = posted.country;
                int position = Best(entries).IndexOf(entry) + 1;

                return Results.Json(new { position = position > 0 ? position : 9999 });
            }
        });

        app.MapGet("/highscores", () =>
        {
            lock (entries)
            {
                return Results.Json(new { scoreItems = Best(entries) });
            }
        });

        app.Start();
        return app;
    }

    static List<Entry> Best(List<Entry> entries) => entries.OrderByDescending(e => e.score).Take(Listed).ToList();

    public class Entry
    {
        public string nick { get; set; }
        public string deviceHash { get; set; }
        public int score { get; set; }
        public int micropayments { get; set; }
        public string country { get; set; }
    }
}
