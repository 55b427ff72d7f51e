using pE.Services.AppState;
using pE.Services.SqlClient;

namespace pE.Services.Dam;

/// <summary>
/// Data access: every request is a dictionary with "@Case_" and its "@" parameters, sent to the
/// device store, the cloud or both, as the user's storage location and the control keys
/// "cmd_nosqlite" (not on the device) / "cmd_nomssql" (not in the cloud) decide.
/// </summary>
public interface IDamBase
{
    Task<ScalarModel> Save(Dictionary<string, string> parameters);
    Task<ScalarModel> Scalar(Dictionary<string, string> parameters);
    Task<ScalarModel> ExecQuery(Dictionary<string, string> parameters);
    Task<ReadModel<T>> ReadData<T>(Dictionary<string, string> parameters);

    /// <summary>
    /// Reads the device and the cloud and joins the rows by UnixTS; a row found on one side only
    /// is flagged Int__MigrationToMSSQL (only on the device) or Int__MigrationToSqLite (only in
    /// the cloud).
    /// </summary>
    Task<ReadModel<T>> ReadCompare<T>(Dictionary<string, string> parameters);

    /// <summary>
    /// Adds the control key of a migration: CloudToClient writes the device only, ClientToCloud
    /// the cloud only; any other location leaves the request to the user's storage location.
    /// </summary>
    void SetMigrationFlags(ref Dictionary<string, string> parameters, STORAGE_LOCATION storageLocation);
}
