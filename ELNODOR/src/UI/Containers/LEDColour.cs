namespace ELNODOR.UI.Containers
{
    /// <summary>
    /// LED colour type
    /// </summary>
    public enum LEDColour
    {
        /// <summary>
        /// none/unspecified LED colour
        /// </summary>
        noLED,
        /// <summary>
        /// Green LED
        /// </summary>
        greenLED,
        /// <summary>
        /// Red LED
        /// </summary>
        redLED
    }
}
