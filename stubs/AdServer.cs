// Stand-in for the ad server at http://ads.example: serves a folder on 127.0.0.1 and prints each request.
// A path answers with the folder's file of that name, else 404. WWW's requests reach it through
// Host.proxy, set to its address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public class AdServer
{
	public readonly List<string> requests = new List<string>();
	public readonly string address;
	public AdServer(string folder)
	{
		WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
		builder.Logging.ClearProviders();
		WebApplication app = builder.Build();
		app.Urls.Add("http://127.0.0.1:0");
		app.Run(async context =>
		{
			string request = context.Request.Path + context.Request.QueryString;
			Console.WriteLine("ad server: GET " + request);
			lock (requests)
				requests.Add(request);
			string file = Path.Combine(folder, context.Request.Path.Value.TrimStart('/'));
			if (File.Exists(file))
				await context.Response.SendFileAsync(file);
			else
				context.Response.StatusCode = 404;
		});
		app.StartAsync().Wait();
		address = app.Urls.First();
	}
}
