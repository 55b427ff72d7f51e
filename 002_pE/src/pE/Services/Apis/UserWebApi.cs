namespace pE.Services.Apis;

// Serializable through JsonContext; the code reads none of its fields yet.
public class UserWebApi { }
