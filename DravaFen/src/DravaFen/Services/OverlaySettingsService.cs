/*
 * Declares a service class that has no members or state.
 */
namespace DravaFen.Services
{
    public class OverlaySettingsService
    {
    }
}
