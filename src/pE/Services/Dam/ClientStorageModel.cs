namespace pE.Services.Dam;

// Serializable through JsonContext; the code reads none of its fields yet.
public class ClientStorageModel { }
