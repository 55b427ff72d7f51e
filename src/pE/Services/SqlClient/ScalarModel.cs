namespace pE.Services.SqlClient;

/// <summary>
/// Result of a single-value job (storage, platform): an error text or nothing, and the value.
/// </summary>
public class ScalarModel
{
    /// <summary>Empty or null = success.</summary>
    public string? out_err { get; set; }
    public string? out_value_str { get; set; }
    public bool out_value_bool { get; set; }
}
