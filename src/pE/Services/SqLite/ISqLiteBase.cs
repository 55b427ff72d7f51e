using pE.Services.SqlClient;

namespace pE.Services.SqLite;

/// <summary>
/// The device store as a whole: empty its tables, or delete it.
/// </summary>
public interface ISqLiteBase
{
    Task<ScalarModel> ClearAllData();
    Task<ScalarModel> DeleteDB();
}
