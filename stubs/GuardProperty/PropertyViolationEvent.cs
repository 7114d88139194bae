// Stands in for GuardProperty.PropertyViolationEvent of the anti-cheat memory-guard library (not rebuilt): the event a broken guard would raise.
namespace GuardProperty
{
    /// <summary>
    /// Says a guarded value was tampered with, and where. The stand-in guards never raise it; the game's
    /// debug menus raise it by hand.
    /// </summary>
    public class PropertyViolationEvent
    {
        public System.Diagnostics.StackTrace StackTrace { get; set; }
    }
}
