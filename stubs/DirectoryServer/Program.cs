// Stand-in for the directory service at App.AppBaseURL: GET /Telephone/Service1.svc/toJson2?key=…&id=… answers
// the directory of telephone.json when the key is its own (appsettings.json); other paths serve wwwroot's files.
using System.Text.Json.Nodes;

public static class DirectoryServer
{
    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory }).Build();
        app.UseStaticFiles();
        app.MapGet("/Telephone/Service1.svc/toJson2", (string key) => key != app.Configuration["Key"]
            ? new JsonObject { ["status"] = Rows("status", "false"), ["message"] = Rows("status", "Invalid key") }
            : new JsonObject { ["status"] = Rows("status", "true"), ["telephone"] = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "telephone.json"))) });
        return app;
    }

    static JsonArray Rows(string name, string value) => new JsonArray(new JsonObject { [name] = value });
}
