namespace nortetix.UI.Models
{
    /// <summary>
    /// Body font weight chosen with P11FontWeight (100 to 900; 400 is normal).
    /// </summary>
    public class FontWeightModel
    {
        public int Weight { get; set; } = 400;
    }
}
