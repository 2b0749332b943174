using System.Collections.Generic;
using Autotrack.Helpers;

namespace Autotrack.Views.ExportModels
{
    /// <summary>
    /// Model of the import/export window: which way it goes and the vehicles listed in it.
    /// </summary>
    public class ExportModel : Notify
    {
        public IOType MyType { get; private set; }

        private IEnumerable<object> builders;
        public IEnumerable<object> Builders
        {
            get => builders;
            set
            {
                builders = value;
                OnPropertyChanged();
            }
        }

        public void InitializeExport() => MyType = IOType.Export;
        public void InitializeImport() => MyType = IOType.Import;
    }
}
