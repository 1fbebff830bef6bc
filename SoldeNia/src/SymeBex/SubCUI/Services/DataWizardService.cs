namespace SymeBex.SubCUI.Services
{
    /// <summary>
    /// Exposed by the locator for the data wizard views; callers use none of its members yet.
    /// </summary>
    public class DataWizardService
    {
    }
}
