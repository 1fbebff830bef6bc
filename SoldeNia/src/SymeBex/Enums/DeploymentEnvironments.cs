namespace SymeBex.Enums
{
    public enum DeploymentEnvironments
    {
        PRODUCTION,
        STAGING,
    }
}
