/*
 * Names the direction of level crossing that fires the trigger.
 */
namespace ELNODOR.TriggerBox
{
    public enum Edge { Rising, Falling }
}
