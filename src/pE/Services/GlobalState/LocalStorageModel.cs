namespace pE.Services.GlobalState;

/// <summary>
/// Prefixes of the key/value settings; the stored key is prefix + Appl.ApplicationName (the
/// identity provider key also gets the SecureStorageID). They are public fields on purpose:
/// AuthenticationCookies lists every field as one stored "cookie".
/// </summary>
public class LocalStorageModel
{
    public string language = "language";
    public string ltrrtl = "ltrrtl";
    public string fontfamily = "fontfamily";
    public string fontsize = "fontsize";
    public string fontweight = "fontweight";
    public string fontspacing = "fontspacing";
    public string fontlineheight = "fontlineheight";
    public string thememode = "thememode";
    public string identityProvider = "identityprovider";
    public string pin = "pin";
    public string realmkey = "realmkey";
    public string termseula = "termseula";
}
