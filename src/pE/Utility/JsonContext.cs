/*
 * Declares a source-generated System.Text.Json context that produces serialization metadata at
 * compile time for the application's models, list wrappers and dictionary shapes. Callers pass the
 * generated type info from this context to JsonSerializer instead of relying on runtime
 * reflection. The shared options below apply to every listed type, so reading and writing behave
 * the same way for all of them. Each type passed to the serializer needs its own entry, which is
 * why lists are registered next to their element types.
 */
using System.Text.Json.Serialization;
using System.Text.Json;
using System.ComponentModel.DataAnnotations;

namespace pE.Utility
{
    // Each JsonSerializable attribute adds one root type, and the types of its properties are
    // generated along with it. Names are written exactly as the C# properties are declared,
    // because the naming policy is Unspecified. Output is compact, not indented. On reading, names
    // match regardless of case, so "userid" fills UserId. Quoted numbers are accepted, so "42"
    // reads into an int. The listed converters apply to every generated type.
    [JsonSerializable(typeof(Services.GlobalState.ConnectionStringParametersModel))]
    [JsonSerializable(typeof(Services.SqlClient.ConnectionStringModel))]

    [JsonSerializable(typeof(Models.AppParameterModel))]
    [JsonSerializable(typeof(List<Models.AppParameterModel>))]

    [JsonSerializable(typeof(Models.SharingInfoModel))]
    [JsonSerializable(typeof(List<Models.SharingInfoModel>))]
    [JsonSerializable(typeof(Models.SharingInfoJsonModel))]
    [JsonSerializable(typeof(List<Models.SharingInfoJsonModel>))]

    [JsonSerializable(typeof(DbApp.Models.SearchForCategoryColorModel))]

    [JsonSerializable(typeof(nortetix.UI.Models.FontSizeModel))]
    [JsonSerializable(typeof(nortetix.UI.Models.FontWeightModel))]

    [JsonSerializable(typeof(Services.Apis.UserWebApi))]
    [JsonSerializable(typeof(Services.Dam.ClientStorageModel))]
    [JsonSerializable(typeof(Services.SqlClient.ScalarModel))]
    [JsonSerializable(typeof(Services.SqlClient.ReaderDynamicModel))]

    [JsonSerializable(typeof(Dictionary<string, object>))]
    [JsonSerializable(typeof(Dictionary<string, string>))]
    [JsonSerializable(typeof(List<Dictionary<string, string>>))]

    [JsonSerializable(typeof(DbApp.Models.TodoModel))]
    [JsonSerializable(typeof(List<DbApp.Models.TodoModel>))]
    [JsonSerializable(typeof(DbApp.Models.TasksModel))]
    [JsonSerializable(typeof(List<DbApp.Models.TasksModel>))]
    [JsonSerializable(typeof(DbApp.Models.AuthUsersTodoModel))]
    [JsonSerializable(typeof(List<DbApp.Models.AuthUsersTodoModel>))]

    [JsonSerializable(typeof(Models.SharingUsersModel))]
    [JsonSerializable(typeof(List<Models.SharingUsersModel>))]

    [JsonSerializable(typeof(Models.AuthUsersExtendModel))]
    [JsonSerializable(typeof(List<Models.AuthUsersExtendModel>))]
    [JsonSerializable(typeof(Models.AuthUsersAuthUsersExtendModel))]
    [JsonSerializable(typeof(List<Models.AuthUsersAuthUsersExtendModel>))]
    [JsonSerializable(typeof(Models.AuthUsersModel))]
    [JsonSerializable(typeof(List<Models.AuthUsersModel>))]

    [JsonSerializable(typeof(Models.AppParameterModel))]
    [JsonSerializable(typeof(List<Models.AppParameterModel>))]

    [JsonSerializable(typeof(Services.GlobalState.TranslationEntryModel))]
    [JsonSerializable(typeof(List<Services.GlobalState.TranslationEntryModel>))]

    [JsonSerializable(typeof(Services.AppState.PinsModel))]
    [JsonSerializable(typeof(List<Services.AppState.PinsModel>))]

    [JsonSerializable(typeof(Services.GlobalState.DownloadAppModel))]
    [JsonSerializable(typeof(List<Services.GlobalState.DownloadAppModel>))]

    [JsonSourceGenerationOptions(WriteIndented = false,
                                 PropertyNamingPolicy = JsonKnownNamingPolicy.Unspecified,
                                 PropertyNameCaseInsensitive = true,
                                 NumberHandling = JsonNumberHandling.AllowReadingFromString,
                                 Converters = [typeof(SqliteBoolConverter),
                                               typeof(TolerantInt32Converter),
                                               typeof(TolerantNullableInt32Converter),
                                               typeof(TolerantInt64Converter),
                                               typeof(TolerantNullableInt64Converter),
                                               typeof(SqliteDateTimeOffsetConverter)])]
    public partial class JsonContext : JsonSerializerContext
    {
    }
}
