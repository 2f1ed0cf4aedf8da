/*
 * Lists timebase division settings in ascending order, from us500 up to s1.
 */
namespace ELNODOR.UI
{
    /// <summary>
    /// Timebase divisions
    /// </summary>
    public enum DivTimebase
    {
        us500,
        ms1,        
        ms2,
        ms5,
        ms10,
        ms20,
        ms50,
        ms100,
        ms200,
        ms500,
        s1,
        
    }
}
