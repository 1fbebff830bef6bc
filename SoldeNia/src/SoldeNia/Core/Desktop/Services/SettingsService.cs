using SoldeNia.Standard.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SoldeNia.Core.Desktop.Services
{
    /// <summary>
    /// The program's settings objects: Save stores each in the CRUD, ApplySavedAsync hands each
    /// its stored copy (same type, and same Id for IId objects) to apply.
    /// </summary>
    public class SettingsService
    {
        private readonly ICRUD crud;
        private readonly List<ISetting> settings = new List<ISetting>();

        public SettingsService(ICRUD crud)
        {
            this.crud = crud;
        }

        public void Add(ISetting setting)
        {
            lock (settings)
                settings.Add(setting);
        }

        public void Save()
        {
            lock (settings)
                foreach (var setting in settings)
                    crud.Update(setting);
        }

        public async Task ApplySavedAsync()
        {
            foreach (var setting in settings.ToList())
            {
                var readAll = typeof(ICRUD).GetMethod(nameof(ICRUD.ReadAll)).MakeGenericMethod(setting.GetType());
                var saved = ((IEnumerable<object>)readAll.Invoke(crud, null))
                    .FirstOrDefault(s => !(setting is IId id) || ((IId)s).Id == id.Id);
                if (saved != null)
                    await setting.ApplySettingsAsync(saved);
            }
        }
    }
}
