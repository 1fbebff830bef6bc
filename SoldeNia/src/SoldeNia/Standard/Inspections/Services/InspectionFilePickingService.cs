namespace SoldeNia.Standard.Inspections.Services
{
    /// <summary>
    /// Exposed by the locator for the inspection views; callers use none of its members yet.
    /// </summary>
    public class InspectionFilePickingService
    {
    }
}
