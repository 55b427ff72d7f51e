namespace pE.Models;

/// <summary>
/// A row of the SharingInfo list: one user the to-do can be shared with.
/// </summary>
public class SharingInfoModel
{
    public bool IsChecked { get; set; }
    public string? Alias { get; set; }
    /// <summary>Base64 JPEG.</summary>
    public string? AliasImgJpegThumbnail { get; set; }
    public string AuthUsers_UnixTS { get; set; } = string.Empty;
    public string AuthUsers_ShareTo_UnixTS { get; set; } = string.Empty;
}

/// <summary>
/// One entry of the JSON list sent as @SharingUsersUnixTS with "Save>>AuthUsersTodo".
/// </summary>
public class SharingInfoJsonModel
{
    /// <summary>"1" shared, "0" not shared.</summary>
    public string IsChecked { get; set; } = "0";
    public string AuthUsers_UnixTS { get; set; } = string.Empty;
    public string AuthUsers_ShareFrom_UnixTS { get; set; } = string.Empty;
    public string UnixTS { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
}

/// <summary>
/// A row of "Select>>SharingUsers": a sharing partnership of the signed-in user; the Int__
/// fields describe the partner.
/// </summary>
public class SharingUsersModel
{
    /// <summary>The entry's id.</summary>
    public string UnixTS { get; set; } = string.Empty;
    /// <summary>A SHARING_STATUS: 1 = accepted partnership.</summary>
    public int SharingStatus { get; set; }
    public string AuthUsers_UnixTS { get; set; } = string.Empty;
    public string AuthUsers_ShareTo_UnixTS { get; set; } = string.Empty;
    public string Int__AuthUsers_UnixTS { get; set; } = string.Empty;
    public string? Int__Alias { get; set; }
    public string? Int__AliasImgJpegThumbnail { get; set; }
}
