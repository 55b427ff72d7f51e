namespace pE.Models;

// Serializable through JsonContext; the code reads no fields of AppParameterModel, AuthUsersModel
// and AuthUsersAuthUsersExtendModel yet.

public class AppParameterModel { }

public class AuthUsersModel { }

/// <summary>
/// The profile of a user (table AuthUsers): the alias and avatar the sharing list shows
/// (AuthenticationExtend, "SelectExtend>>AuthUsers" / "SaveExtend>>AuthUsers").
/// </summary>
public class AuthUsersExtendModel
{
    public string UnixTS { get; set; } = string.Empty;
    public string Alias { get; set; } = string.Empty;
    /// <summary>Base64 JPEG.</summary>
    public string AliasImgJpegThumbnail { get; set; } = string.Empty;
}

public class AuthUsersAuthUsersExtendModel { }
