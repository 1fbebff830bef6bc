using GalaSoft.MvvmLight;
using System;
using System.IO;

namespace SoldeNia.Standard.Inspections.ViewModels
{
    public class InspectionWizardVM : ObservableObject
    {
        /// <summary>
        /// Raised with the inspection's folder when an inspection is opened.
        /// </summary>
        public event EventHandler<DirectoryInfo> InspectionOpening;

        /// <summary>
        /// Tells the listeners that the inspection in folder is opened.
        /// </summary>
        public void OpenInspection(DirectoryInfo folder) => InspectionOpening?.Invoke(this, folder);
    }
}
