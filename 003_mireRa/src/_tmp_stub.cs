using pE.Services.SqlClient;
namespace pE.Services.Dam { public interface IDamBase { Task<ScalarModel> Save(Dictionary<string,string> p); Task<ScalarModel> Scalar(Dictionary<string,string> p); Task<ScalarModel> ExecQuery(Dictionary<string,string> p); Task<ReadModel<T>> ReadData<T>(Dictionary<string,string> p); Task<ReadModel<T>> ReadCompare<T>(Dictionary<string,string> p); void SetMigrationFlags(ref Dictionary<string,string> p, pE.Services.AppState.STORAGE_LOCATION s); } }
namespace pE.Services.SqlClient { public class ReadModel<T> { public List<T>? out_list {get;set;} public string? out_err {get;set;} public object? out_Payload {get;set;} } }
namespace nortetix.UI.Services.ClientView { public class X1 {} }
namespace nortetix.UI.Extensions { public class X2 {} }
namespace nortetix.UI.Services.SubscriptionContext { public class X3 {} }
