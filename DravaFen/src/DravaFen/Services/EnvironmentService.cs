/*
 * Exposes the deployment environment, read from ConfigurationHelper once when the service is
 * created, and a display label that names only staging.
 */
using GalaSoft.MvvmLight;
using SymeBex.Enums;

namespace DravaFen.Services
{
    public class EnvironmentService : ObservableObject
    {
        private DeploymentEnvironments deploymentEnvironments = ConfigurationHelper.DeploymentEnvironment;

        public DeploymentEnvironments DeploymentEnvironment => deploymentEnvironments;
        public string DisplayEnvironment { 
            get 
            {
                // Every environment other than STAGING gives an empty string, so a bound label
                // shows nothing there.
                return DeploymentEnvironment == DeploymentEnvironments.STAGING ? "STAGING" : "";
            } 
        }
    }
}
