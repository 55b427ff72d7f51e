namespace pE.DbApp.Models;

/// <summary>
/// Who a to-do is shared with (table AuthUsersTodo).
/// </summary>
public class AuthUsersTodoModel
{
    public string Todo_UnixTS { get; set; } = string.Empty;
    public string AuthUsers_UnixTS { get; set; } = string.Empty;
    public string AuthUsers_ShareFrom_UnixTS { get; set; } = string.Empty;
}

/// <summary>
/// The to-do filter, sent as JSON in @SearchFields.
/// </summary>
public class SearchForCategoryColorModel
{
    /// <summary>"" = every category.</summary>
    public string CategoryColor { get; set; } = string.Empty;
    public string SearchFor { get; set; } = string.Empty;
    public bool IsArchive { get; set; }
}

/// <summary>
/// The counts of the to-do list: rows shown, rows matching the filter, all rows.
/// </summary>
public class TodoCountModel
{
    public int Top { get; set; }
    public int CountFilter { get; set; }
    public int CountAll { get; set; }
}

/// <summary>
/// The four categories of a to-do; each has its colour (CategoryColor).
/// </summary>
public enum TODO_CATEGORY
{
    Urgent,
    Pending,
    Optional,
    Other,
}

/// <summary>
/// A to-do with its tasks, as one unit moved between cloud and device.
/// </summary>
public class TodoTasksMigModel
{
    public TodoModel itemtodo_mig { get; set; } = new();
    public List<TasksModel> listtasks_mig { get; set; } = new();
}
