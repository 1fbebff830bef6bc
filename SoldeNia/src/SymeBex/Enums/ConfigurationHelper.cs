using System;

namespace SymeBex.Enums
{
    public static class ConfigurationHelper
    {
        /// <summary>
        /// Taken from the DEPLOYMENT_ENVIRONMENT environment variable; PRODUCTION when it is unset
        /// or names no environment.
        /// </summary>
        public static DeploymentEnvironments DeploymentEnvironment =>
            Enum.TryParse(Environment.GetEnvironmentVariable("DEPLOYMENT_ENVIRONMENT"), true, out DeploymentEnvironments environment)
                ? environment
                : DeploymentEnvironments.PRODUCTION;

        /// <summary>
        /// Address of the storage that holds the update containers, taken from the UPDATE_STORAGE_ADDRESS
        /// environment variable.
        /// </summary>
        public static string UpdateStorageAddress => Environment.GetEnvironmentVariable("UPDATE_STORAGE_ADDRESS");
    }
}
