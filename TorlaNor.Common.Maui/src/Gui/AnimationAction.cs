/*
 * Names the two animation commands, start and stop, as 0 and 1.
 */
namespace TorlaNor.Common.Maui.Gui
{
    public enum AnimationAction
    { 
        Start = 0,
        Stop = 1
    }
}
