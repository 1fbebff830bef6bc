namespace ProtectionRuntime;
/// <summary>
/// A mutable on/off switch that starts disabled.
/// </summary>
public class SwitchState
{
    private bool enabled;
    public void SetEnabled(bool value)
    {
        enabled = value;
    }
    public bool GetEnabled()
    {
        return enabled;
    }
    public SwitchState()
    {
        // Set explicitly so a new instance is always false until SetEnabled(true) is called.
        SetEnabled(value: false);
    }
}
