namespace pE.Services.SqlClient;

/// <summary>
/// Result of a read: an error text or nothing, and the rows.
/// </summary>
public class ReadModel<T>
{
    /// <summary>Empty or null = success.</summary>
    public string? out_err { get; set; }
    public List<T>? out_list { get; set; }
}
