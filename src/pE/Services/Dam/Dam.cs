using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using pE.Services.AppState;
using pE.Services.SqlClient;
using pE.Services.Store;

namespace pE.Services.Dam;

/// <summary>
/// Sends each request to the device store (the CaseHandler over IndexedDB) and/or the cloud
/// (POST api/dam on the server this app came from), as the user's storage location decides:
/// LOCAL only the device, CLOUD only the cloud, nothing chosen both.
/// </summary>
public class Dam(IAppStateBase appState, CaseHandler device, HttpClient http) : IDamBase
{
    private static readonly JsonSerializerOptions _options = new() { PropertyNameCaseInsensitive = true };

    public Task<ScalarModel> Save(Dictionary<string, string> parameters) => Run(parameters);
    public Task<ScalarModel> Scalar(Dictionary<string, string> parameters) => Run(parameters, read: true);
    public Task<ScalarModel> ExecQuery(Dictionary<string, string> parameters) => Run(parameters);

    public async Task<ReadModel<T>> ReadData<T>(Dictionary<string, string> parameters)
    {
        var result = UseCloud(parameters) ? await Cloud(parameters) : await device.Run(parameters);
        return ToReadModel<T>(result.out_err, result.rows);
    }

    public async Task<ReadModel<T>> ReadCompare<T>(Dictionary<string, string> parameters)
    {
        if (!UseCloud(parameters) || !UseDevice(parameters)) { return await ReadData<T>(parameters); }

        var local = await device.Run(parameters);
        var cloud = await Cloud(parameters);
        if (!string.IsNullOrEmpty(local.out_err) || !string.IsNullOrEmpty(cloud.out_err))
        {
            return new ReadModel<T> { out_err = local.out_err ?? cloud.out_err };
        }
        var cloudKeys = cloud.rows!.Select(r => r!["UnixTS"]?.ToString()).ToHashSet();
        var localKeys = local.rows!.Select(r => r!["UnixTS"]?.ToString()).ToHashSet();
        var rows = new JsonArray();
        foreach (var r in local.rows!.ToList())
        {
            r!["Int__MigrationToMSSQL"] = !cloudKeys.Contains(r["UnixTS"]?.ToString());
            rows.Add(r.DeepClone());
        }
        foreach (var r in cloud.rows!.Where(r => !localKeys.Contains(r!["UnixTS"]?.ToString())).ToList())
        {
            r!["Int__MigrationToSqLite"] = true;
            rows.Add(r.DeepClone());
        }
        // Each store counted its own rows: the merged rows carry both counts, a row kept in both
        // stores counted once.
        int inBoth = localKeys.Count(cloudKeys.Contains);
        foreach (string count in new[] { "Int__CountFilter", "Int__CountAll" })
        {
            int merged = ((int?)local.rows.FirstOrDefault()?[count] ?? 0) + ((int?)cloud.rows.FirstOrDefault()?[count] ?? 0) - inBoth;
            foreach (var r in rows.Where(r => r![count] != null)) { r![count] = merged; }
        }
        return ToReadModel<T>(null, rows);
    }

    public void SetMigrationFlags(ref Dictionary<string, string> parameters, STORAGE_LOCATION storageLocation)
    {
        if (storageLocation == STORAGE_LOCATION.CloudToClient) { parameters["cmd_nomssql"] = "no_cloud_query"; }
        if (storageLocation == STORAGE_LOCATION.ClientToCloud) { parameters["cmd_nosqlite"] = "no_local_query"; }
    }

    /// <summary>DeleteCloudData is a cloud request: it never runs on the device.</summary>
    private bool UseDevice(Dictionary<string, string> p) => !p.ContainsKey("cmd_nosqlite") && p.GetValueOrDefault("@Case_") != "DeleteCloudData" && appState.StorageLocation != STORAGE_LOCATION.CLOUD;

    private bool UseCloud(Dictionary<string, string> p) => !p.ContainsKey("cmd_nomssql") && appState.StorageLocation != STORAGE_LOCATION.LOCAL;

    /// <summary>
    /// Runs a write or a single-value request on every store it goes to: the first error wins,
    /// the flags are or-ed, the first value is kept. A read answered by one store gives that
    /// store's answer.
    /// </summary>
    private async Task<ScalarModel> Run(Dictionary<string, string> parameters, bool read = false)
    {
        var results = new List<CaseResult>();
        if (UseDevice(parameters)) { results.Add(await device.Run(parameters)); }
        if (UseCloud(parameters)) { results.Add(await Cloud(parameters)); }
        if (read && results.Any(r => string.IsNullOrEmpty(r.out_err))) { results.RemoveAll(r => !string.IsNullOrEmpty(r.out_err)); }
        return new ScalarModel
        {
            out_err = results.Select(r => r.out_err).FirstOrDefault(e => !string.IsNullOrEmpty(e)),
            out_value_bool = results.Any(r => r.out_value_bool),
            out_value_str = results.Select(r => r.out_value_str).FirstOrDefault(v => !string.IsNullOrEmpty(v)),
        };
    }

    private async Task<CaseResult> Cloud(Dictionary<string, string> parameters)
    {
        try
        {
            var response = await http.PostAsJsonAsync("api/dam", parameters);
            if (!response.IsSuccessStatusCode)
            {
                return new CaseResult { out_err = $"{MSG_CODES.no_connection} ({(int)response.StatusCode})" };
            }
            return await response.Content.ReadFromJsonAsync<CaseResult>() ?? new CaseResult { out_err = MSG_CODES.no_result.ToString() };
        }
        catch (Exception ex)
        {
            return new CaseResult { out_err = $"{MSG_CODES.no_connection}: {ex.Message}" };
        }
    }

    private static ReadModel<T> ToReadModel<T>(string? err, JsonArray? rows) => !string.IsNullOrEmpty(err)
        ? new ReadModel<T> { out_err = err }
        : new ReadModel<T> { out_list = rows?.Deserialize<List<T>>(_options) ?? new List<T>() };
}
