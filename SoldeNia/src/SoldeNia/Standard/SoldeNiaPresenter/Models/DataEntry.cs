namespace SoldeNia.Standard.SoldeNiaPresenter.Models
{
    /// <summary>
    /// One line of data as it was received.
    /// </summary>
    public class DataEntry
    {
        public string Data { get; set; }
    }
}
