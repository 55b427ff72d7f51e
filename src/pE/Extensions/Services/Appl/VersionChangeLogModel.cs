namespace pE.Extensions.Services.Appl;

/// <summary>
/// One row of Appl.VersionChangeLog, listed by the About page.
/// </summary>
public class VersionChangeLogModel
{
    public string Version { get; set; } = string.Empty;
    public string Date { get; set; } = string.Empty;
    public string ChangeLog { get; set; } = string.Empty;
}
