namespace nortetix.UI.Models
{
    /// <summary>
    /// Font size chosen with P11FontSize: a factor on the browser's root font size, so every rem
    /// based size follows it. 1 is the browser default.
    /// </summary>
    public class FontSizeModel
    {
        public double Factor { get; set; } = 1;
    }
}
