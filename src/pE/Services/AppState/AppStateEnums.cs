namespace pE.Services.AppState;

/// <summary>
/// Where the user's data is kept. The stored value (key Appl.StorageLocation) is the number: "1" =
/// cloud, "2" = device. 0 (default) = nothing chosen: device and cloud together.
/// IndexedDb (browser) and SQLITE (native app) name the device store of one job; CloudToClient and
/// ClientToCloud the direction of a migration.
/// </summary>
public enum STORAGE_LOCATION
{
    CLOUD = 1,
    LOCAL = 2,
    IndexedDb = 3,
    SQLITE = 4,
    CloudToClient = 5,
    ClientToCloud = 6,
}

/// <summary>
/// Start state read by Routes: LOADING shows AppStartup, CanStart the app, Reload a spinner.
/// </summary>
public enum APP_LOADING_STATUS
{
    LOADING,
    CanStart,
    Reload,
}

public enum PLATFORMS
{
    WEB,
    Android,
    IOS,
    WINDOWS_CLIENT,
}

public enum LTR_RTL
{
    LTR,
    RTL,
}

public enum THEMEMODE
{
    DEFAULT,
    MONOCHROME,
}

public enum AppLogLevel
{
    Log,
    Error,
}

/// <summary>
/// Codes the sign-in reports on failure; AuthenticationError takes the name or the number.
/// </summary>
public enum MSG_CODES
{
    no_userotp = 1,
    no_user,
    locked,
    error_no_otp_empty,
    error_resetloginattempts,
    verifytotp_failed,
    error_selectotp,
    deleteotp_failed,
    empty_email_passwordhash,
    empty_secret,
    mssql_result_wrong_format,
    empty_mssql_result,
    empty_json,
    record_exists_no_adding,
    no_feedback_value,
    no_feedback_result,
    no_storeurl_value,
    no_storeurl_result,
    no_case,
    no_connection,
    no_result,
    empty_pollingid,
    no_userid,
    own_alias,
}

/// <summary>
/// State of an entry of the table SharingUsers: a sharing request and its answer.
/// </summary>
public enum SHARING_STATUS
{
    Requested = 0,
    Accepted = 1,
    Rejected = 2,
}
