/*
 * Turns task operations into parameter dictionaries for IDamBase. In each one, "@Case_" names the
 * operation and the other keys carry its values, all as strings: flags become "1" or "0" and nulls
 * become empty strings. LoadByTodo_UnixTS and Save add the AuthUsers key taken from the app
 * state's UnixTS. SaveIsChecked, Delete and LoadImgJpeg identify a task by its UnixTS alone.
 */
using pE.DbApp.Models;
using Extensions.Services.AppState;
using pE.Services.AppState;
using pE.Services.Dam;
using pE.Services.SqlClient;

namespace mireRa.Shared.Services;

public class TasksService
{
    private readonly IAppState _appState;
    private readonly IDamBase _dam;

    public TasksService(IAppState appState, IDamBase dam)
    {
        _appState = appState;
        _dam = dam;
    }

    /// <summary>
    /// The tasks of one to-do with their thumbnails; the photo itself comes from LoadImgJpeg.
    /// </summary>
    public async Task<ReadModel<TasksModel>> LoadByTodo_UnixTS(string todo_UnixTS)
    {
        return await _dam.ReadCompare<TasksModel>(new Dictionary<string, string>
        {
            { "@Case_", "Select>>Tasks" },
            { "@Todo_UnixTS", todo_UnixTS },
            { "@AuthUsers_UnixTS", _appState.UnixTS }
        });
    }

    public async Task<ScalarModel> Save(TasksModel item, STORAGE_LOCATION storagelocation = STORAGE_LOCATION.IndexedDb)
    {
        // UnixTS is the task's key. An empty one gets a generated id, which is written back to
        // item so the caller keeps it for later updates.
        item.UnixTS = string.IsNullOrEmpty(item.UnixTS) ? _appState.GenerateUniqueId() : item.UnixTS;
        Dictionary<string, string> dicData = new Dictionary<string, string>
        {
            { "@Case_", "Save>>Tasks" },
            { "@UnixTS", item.UnixTS },
            { "@Todo_UnixTS", item.Todo_UnixTS },
            { "@AuthUsers_UnixTS", _appState.UnixTS },
            { "@DisplayName", item.DisplayName ?? string.Empty },
            { "@IsChecked", item.IsChecked ? "1" : "0" },
            { "@imgJpeg", item.imgJpeg ?? string.Empty },
            { "@imgJpegThumbnail", item.imgJpegThumbnail ?? string.Empty }
        };
        // A migration keeps the time of the last change of the copied task.
        if (item.Int__LastUpdateUnixTSmig > 0) { dicData["@LastUpdateUnixTS"] = item.Int__LastUpdateUnixTSmig.ToString(); }
        // Called last and by ref, so whatever it adds, changes or replaces in the dictionary is
        // what Save receives.
        _dam.SetMigrationFlags(ref dicData, storagelocation);
        return await _dam.Save(dicData);
    }

    /// <summary>
    /// Sends only the key and the flag; item.IsChecked isn't read, so the caller passes the new
    /// state separately.
    /// </summary>
    public async Task<ScalarModel> SaveIsChecked(TasksModel item, bool isChecked)
    {
        return await _dam.Save(new Dictionary<string, string>
        {
            { "@Case_", "UpdateIsChecked>>Tasks" },
            { "@UnixTS", item.UnixTS },
            { "@IsChecked", isChecked ? "1" : "0" }
        });
    }

    public async Task<ScalarModel> Delete(TasksModel item)
    {
        return await _dam.ExecQuery(new Dictionary<string, string>
        {
            { "@Case_", "Delete>>Tasks" },
            { "@UnixTS", item.UnixTS }
        });
    }

    /// <summary>
    /// Sends only the to-do's key, with no task key or user key.
    /// </summary>
    public async Task<ScalarModel> DeleteByTodo(string todo_UnixTS)
    {
        return await _dam.ExecQuery(new Dictionary<string, string>
        {
            { "@Case_", "DeleteByTodo>>Tasks" },
            { "@Todo_UnixTS", todo_UnixTS }
        });
    }

    /// <summary>
    /// The task's photo as base64 JPEG in out_value_str.
    /// </summary>
    public async Task<ScalarModel> LoadImgJpeg(TasksModel item)
    {
        return await _dam.Scalar(new Dictionary<string, string>
        {
            { "@Case_", "SelectImgJpeg>>Tasks" },
            { "@UnixTS", item.UnixTS }
        });
    }
}
