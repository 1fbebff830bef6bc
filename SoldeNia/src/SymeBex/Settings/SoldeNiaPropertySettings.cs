using SymeBex.Interfaces;
using SymeBex.Settings.Interfaces;
using System.Linq;
using System.Reflection;

namespace SymeBex.Settings
{
    public static class SoldeNiaPropertySettings
    {
        /// <summary>
        /// Reads each public [Savable] property of the target from the key prefix + (SaveAsName or
        /// property name) + id, and sets the values found on the dispatcher. Keys with no saved
        /// value leave their property as it is.
        /// </summary>
        public static void LoadSettings(object target, ISettingsService settings, IDispatcher dispatcher, string prefix, string id)
        {
            var tryLoad = typeof(ISettingsService).GetMethod(nameof(ISettingsService.TryLoad));
            foreach (var property in target.GetType().GetProperties().Where(p => p.CanWrite))
            {
                var attribute = property.GetCustomAttributes(true).OfType<Savable>().FirstOrDefault();
                if (attribute == null)
                    continue;
                string name = string.IsNullOrEmpty(attribute.SaveAsName) ? property.Name : attribute.SaveAsName;
                var arguments = new object[] { prefix + name + id, null };
                if ((bool)tryLoad.MakeGenericMethod(property.PropertyType).Invoke(settings, arguments))
                {
                    dispatcher.Invoke(() => property.SetValue(target, arguments[1]));
                }
            }
        }
    }
}
