namespace pE.Services.SqlClient;

// Serializable through JsonContext; the code reads none of their fields yet.

public class ReaderDynamicModel { }

public class ConnectionStringModel { }
