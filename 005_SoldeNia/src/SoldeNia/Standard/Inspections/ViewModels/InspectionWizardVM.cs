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
    }
}
