namespace pE.Models;

// Serializable through JsonContext; the code reads none of their fields yet.

public class AppParameterModel { }

public class AuthUsersModel { }

public class AuthUsersExtendModel { }

public class AuthUsersAuthUsersExtendModel { }
