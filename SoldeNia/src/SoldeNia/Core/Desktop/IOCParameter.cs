/*
 * Immutable name and value pair set in the constructor; the empty default of ParameterName is
 * always replaced by the constructor argument, which may be null.
 */
namespace SoldeNia.Core.Desktop
{
    public class IOCParameter
    {
        public string ParameterName { get; } = string.Empty;

        public IOCParameter(string parameterName, object parameterValue)
        {
            ParameterName = parameterName;
            ParameterValue = parameterValue;
        }

        public object ParameterValue { get; }
    }
}
