namespace nortetix.UI
{
    /// <summary>
    /// Font weight of P11Label. Normal is the default and gives fw-normal.
    /// </summary>
    public enum Weight
    {
        Normal,
        Bold,
        Bolder,
    }
}
