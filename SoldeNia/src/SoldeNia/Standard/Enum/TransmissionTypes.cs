namespace SoldeNia.Standard.Enum
{
    public enum TransmissionTypes
    {
        Source,
        Stream,
        IP,
        Remote,
        Inspector,
    }
}
