using pE.DbApp.Models;
using Extensions.Services.AppState;
using pE.Services.AppState;
using pE.Services.Dam;
using pE.Services.SqlClient;

namespace mireRa.Shared.Services;

/// <summary>
/// Callers read success or failure from out_err on the returned model rather than from exceptions.
/// </summary>
public class TodoService
{
    private readonly IAppState _appState;
    private readonly IDamBase _dam;
    private readonly TasksService _tasksService;

    public TodoService(IAppState appState, IDamBase dam, TasksService tasksService)
    {
        _appState = appState;
        _dam = dam;
        _tasksService = tasksService;
    }

    public async Task<ScalarModel> Save(TodoModel item, string jsonSharingUsers, STORAGE_LOCATION storagelocation = STORAGE_LOCATION.IndexedDb)
    {
        ScalarModel scalarModel = new ScalarModel();
        try
        {
            {
                // UnixTS is the record key, so an item without one gets a freshly generated id,
                // while an item that already has one keeps it and is saved under that key.
                item.UnixTS = string.IsNullOrEmpty(item.UnixTS) ? _appState.GenerateUniqueId() : item.UnixTS;

                // This delay fixes problems at copying records from LocalStorage to ForageDB that have gotten identical UnixTS and makes them unique!
                await Task.Delay(5);
                // A second id, generated after the delay, is sent as @UnixTS2 alongside the item's
                // own key.
                string unixTS2 = _appState.GenerateUniqueId();

                // The two flags are encoded with opposite defaults: IsChecked becomes "1" only
                // when it is true, while IsNotifyActivated becomes "0" only when it is false. The
                // share-from key is always sent empty.
                Dictionary<string, string> dicData = new Dictionary<string, string>
                {
                { "@Case_", "Save>>Todo" },
                { "@ID", item.ID.ToString() },
                { "@UnixTS", item.UnixTS },
                { "@UnixTS2", unixTS2 },
                { "@DisplayName", item.DisplayName },
                { "@IsChecked", item.IsChecked == true ? "1" : "0" },
                { "@Tasks", item.Tasks },
                { "@IsNotifyActivated", item.IsNotifyActivated == false ? "0" : "1" },
                { "@RecordDateTimeUnix", item.RecordDateTimeUnix.ToString() },
                { "@AuthUsers_UnixTS", _appState.UnixTS },
                { "@CategoryColor", item.CategoryColor },
                { "@SharingUsersUnixTS", jsonSharingUsers },
                { "@AuthUsers_ShareFrom_UnixTS", string.Empty }
                };
                // @LastUpdateUnixTS is added only when the value is positive and the item is
                // flagged for migration to MSSQL or SQLite. In every other case the key is absent
                // from the dictionary, for example when LastUpdateUnixTS is 0 or neither flag is
                // set.
                if (item.LastUpdateUnixTS > 0)
                {
                    if (item.Int__MigrationToMSSQL == true || item.Int__MigrationToSqLite == true) { dicData["@LastUpdateUnixTS"] = item.LastUpdateUnixTS.ToString(); }
                }

                // The dictionary is passed by ref so the flags for the chosen storage location can
                // be written into it. This must run after all parameters are set and before the
                // Save call.
                _dam.SetMigrationFlags(ref dicData, storagelocation);

                scalarModel = await _dam.Save(dicData);
            }
        }
        catch (Exception ex)
        {
            scalarModel.out_err = ex.Message;
        }
        // _dam.Save may hand back null, so callers always receive a model object.
        return scalarModel != null ? scalarModel : new ScalarModel();
    }

    public async Task<ScalarModel> Delete(string unixTS)
    {
        ScalarModel scalarModel = new ScalarModel();
        try
        {
            Dictionary<string, string> dicData = new Dictionary<string, string>
                    {
                    { "@Case_", "Delete>>Todo" },
                    { "@UnixTS", unixTS }
                    };

            // Deletion uses ExecQuery and identifies the record by UnixTS alone, without the user
            // key that the select and exists-tasks queries send.
            scalarModel = await _dam.ExecQuery(dicData);

            if (scalarModel != null && string.IsNullOrEmpty(scalarModel.out_err))
            {
                return scalarModel != null ? scalarModel : new ScalarModel();
            }
        }
        catch (Exception ex)
        {
            scalarModel.out_err = ex.Message;
        }
        return scalarModel != null ? scalarModel : new ScalarModel();
    }

    public async Task<ScalarModel> SaveIsChecked(TodoModel todo)
    {
        ScalarModel scalarModel = new ScalarModel();
        try
        {
            Dictionary<string, string> dicData = new Dictionary<string, string>
            {
            { "@Case_", "UpdateIsChecked>>Todo" },
            { "@UnixTS", todo.UnixTS },
            { "@IsChecked", todo.IsChecked==true?"1":"0" }
            };


            scalarModel = await _dam.Save(dicData);

            if (scalarModel != null && string.IsNullOrEmpty(scalarModel.out_err))
            {
                return scalarModel != null ? scalarModel : new ScalarModel();
            }
        }
        catch (Exception ex)
        {
            scalarModel.out_err = ex.Message;
        }
        return scalarModel != null ? scalarModel : new ScalarModel();
    }

    public async Task<ScalarModel> ExistTasks(string todo_UnixTS)
    {
        ScalarModel scalarModel = new ScalarModel();
        try
        {
            Dictionary<string, string> dicData = new Dictionary<string, string>
                    {
                    { "@Case_", "ExistsTodoTasks>>Tasks" },
                    { "@Todo_UnixTS", todo_UnixTS },
                    { "@AuthUsers_UnixTS", _appState.UnixTS }
                    };

            scalarModel = await _dam.Scalar(dicData);
        }
        catch (Exception ex)
        {
            scalarModel.out_err = ex.Message;
        }
        return scalarModel != null ? scalarModel : new ScalarModel();
    }

    public async Task<ScalarModel> ExistsTodo(TodoModel item, STORAGE_LOCATION storagelocation = STORAGE_LOCATION.IndexedDb)
    {
        // A null item returns an error model at once, without touching the data layer.
        if (item == null) { return new ScalarModel { out_err = "item=null" }; }
        ScalarModel scalarModel = new ScalarModel();
        try
        {
            Dictionary<string, string> dicData = new Dictionary<string, string>
                    {
                    { "@Case_", "ExistsTodo>>Todo" },
                    { "@UnixTS", item.UnixTS}
                    };

            // Migration flags make the existence check target the given storage location, matching
            // the way Save writes to it.
            _dam.SetMigrationFlags(ref dicData, storagelocation);
            scalarModel = await _dam.Scalar(dicData);
            if ((scalarModel != null && string.IsNullOrEmpty(scalarModel.out_err)))
            {
                return scalarModel != null ? scalarModel : new ScalarModel();
            }
        }
        catch (Exception ex)
        {
            scalarModel.out_err = ex.Message;
        }
        return scalarModel != null ? scalarModel : new ScalarModel();
    }

    public async Task<ReadModel<TodoModel>> Load()
    {
        ReadModel<TodoModel> readModel = new ReadModel<TodoModel>();
        try
        {
            Dictionary<string, string> dicData = new Dictionary<string, string>()
            {
                { "@Case_", "Select>>Todo" },
                { "@AuthUsers_UnixTS", _appState.UnixTS }
            };

            readModel = await _dam.ReadCompare<TodoModel>(dicData);
            if ((readModel != null && string.IsNullOrEmpty(readModel.out_err) && readModel.out_list != null))
            {
                return readModel != null ? readModel : new ReadModel<TodoModel>();
            }
        }
        catch (Exception ex)
        {
            readModel.out_err = ex.Message;
        }
        return readModel != null ? readModel : new ReadModel<TodoModel>();
    }

    public async Task<ReadModel<TodoModel>> LoadByFilter(string searchCategoryJson, bool isArchive)
    {
        ReadModel<TodoModel> readModel = new ReadModel<TodoModel>();
        try
        {
            Dictionary<string, string> dicData = new Dictionary<string, string>()
            {
                { "@Case_", "SelectByFilter>>Todo" },
                { "@IsChecked", isArchive==true?"1":"0"},
                { "@SearchFields", searchCategoryJson },
                { "@AuthUsers_UnixTS", _appState.UnixTS },
                {"@TOP",_appState.TOP.ToString() }
            };

            readModel = await _dam.ReadCompare<TodoModel>(dicData);
            if ((readModel != null && string.IsNullOrEmpty(readModel.out_err) && readModel.out_list != null))
            {
                return readModel != null ? readModel : new ReadModel<TodoModel>();
            }
        }
        catch (Exception ex)
        {
            readModel.out_err = ex.Message;
        }
        return readModel != null ? readModel : new ReadModel<TodoModel>();
    }
}
