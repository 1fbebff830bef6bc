/*
 * Declares an internal class that has no members.
 */
namespace DravaFen
{
    internal class ClockManipulationDetector
    {
    }
}
