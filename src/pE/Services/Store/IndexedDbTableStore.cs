using System.Text.Json.Nodes;
using Microsoft.JSInterop;
using pE.Services.SqlClient;
using pE.Services.SqLite;

namespace pE.Services.Store;

/// <summary>
/// The device store of the browser: each table is one JSON array in IndexedDB, kept through
/// localforage (pE_Web.forageDB).
/// </summary>
public class IndexedDbTableStore(IJSRuntime js) : ITableStore, ISqLiteBase
{
    public async Task<JsonArray> LoadTable(string table)
    {
        string? json = await js.InvokeAsync<string?>("pE_Web.forageDB.getTable", table);
        // A table never written loads as an empty array, so the first save of a row needs no
        // setup.
        return string.IsNullOrEmpty(json) ? new JsonArray() : JsonNode.Parse(json)!.AsArray();
    }

    /// <summary>
    /// The whole table is written each time; rows missing from the array are gone from the store.
    /// </summary>
    public async Task SaveTable(string table, JsonArray rows) => await js.InvokeVoidAsync("pE_Web.forageDB.setTable", table, rows.ToJsonString());

    public Task<ScalarModel> ClearAllData() => Call("pE_Web.forageDB.clear");

    public Task<ScalarModel> DeleteDB() => Call("pE_Web.forageDB.drop");

    /// <summary>
    /// Script errors are returned in out_err rather than thrown.
    /// </summary>
    private async Task<ScalarModel> Call(string function)
    {
        try
        {
            await js.InvokeVoidAsync(function);
            return new ScalarModel { out_value_bool = true };
        }
        catch (Exception ex)
        {
            return new ScalarModel { out_err = ex.Message };
        }
    }
}
