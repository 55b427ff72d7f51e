namespace nortetix.UI
{
    /// <summary>
    /// Screen position of the toast container of P11Toast (Start/End follow the reading direction).
    /// </summary>
    public enum ToastPosition
    {
        TopStart,
        TopCenter,
        TopEnd,
        MiddleStart,
        MiddleCenter,
        MiddleEnd,
        BottomStart,
        BottomCenter,
        BottomEnd,
    }
}
