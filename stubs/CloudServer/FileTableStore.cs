// Stand-in for the cloud server's database: the pE case handler's tables, one JSON file each, in
// a folder that outlives a restart.
using System.Text.Json.Nodes;
using pE.Services.Store;

namespace CloudServer;

public class FileTableStore(string folder) : ITableStore
{
    public async Task<JsonArray> LoadTable(string table)
    {
        string path = Path.Combine(folder, table + ".json");
        return File.Exists(path) ? JsonNode.Parse(await File.ReadAllTextAsync(path))!.AsArray() : new JsonArray();
    }

    public async Task SaveTable(string table, JsonArray rows)
    {
        Directory.CreateDirectory(folder);
        await File.WriteAllTextAsync(Path.Combine(folder, table + ".json"), rows.ToJsonString());
    }
}
