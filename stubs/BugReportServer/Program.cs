// Stands for the bug-report server that the game's BugReportAction sends its reports to (the
// game names it in Resources/BugReport/BugReportServer.xml). It takes form posts to "/" with the
// fields "log" (text) and "screenshot" (a PNG file) and stores each report in a folder of its
// own, named by the time it came in, as log.txt and screenshot.png; the answer is that name.
//
//     dotnet run --project stubs/BugReportServer -- http://127.0.0.1:47311 <report folder>
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class BugReportServer
{
	public static int Main(string[] args)
	{
		if (args.Length != 2)
		{
			Console.Error.WriteLine("usage: BugReportServer <url to listen on> <report folder>");
			return 2;
		}
		Create(args[0], args[1]).Run();
		return 0;
	}

	/// <summary>The server listening on url and storing under reportFolder, not started yet.</summary>
	public static WebApplication Create(string url, string reportFolder)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder();
		builder.Logging.ClearProviders();
		WebApplication app = builder.Build();
		app.Urls.Add(url);
		int count = 0;
		app.MapPost("/", async (HttpRequest request) =>
		{
			IFormCollection form = await request.ReadFormAsync();
			string name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Interlocked.Increment(ref count);
			string folder = Path.Combine(reportFolder, name);
			Directory.CreateDirectory(folder);
			await File.WriteAllTextAsync(Path.Combine(folder, "log.txt"), form["log"].ToString());
			IFormFile screenshot = form.Files["screenshot"];
			if (screenshot != null)
			{
				using (FileStream file = File.Create(Path.Combine(folder, "screenshot.png")))
				{
					await screenshot.CopyToAsync(file);
				}
			}
			Console.WriteLine("Stored bug report " + folder);
			return Results.Text(name);
		});
		return app;
	}
}
