using CadPlugin.LinetypeToolbars;
using CadPlugin.LinetypeToolbars.Persistence;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;

namespace CadPlugin.Properties
{
    /// <summary>
    /// The linetype toolbar's user settings (kept by the .NET settings provider in the user's
    /// settings file).
    /// </summary>
    internal sealed class LinetypeToolbar : ApplicationSettingsBase
    {
        /// <summary>
        /// One shared instance, wrapped by Synchronized so reads and writes from different threads
        /// go through a lock. Changes reach the user's settings file only when Save is called.
        /// </summary>
        public static LinetypeToolbar Default { get; } = (LinetypeToolbar)Synchronized(new LinetypeToolbar());

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ToolbarOpened { get => (bool)this[nameof(ToolbarOpened)]; set => this[nameof(ToolbarOpened)] = value; }

        /// <summary>
        /// No default value is given, so until something is saved this can read as null and callers
        /// have to allow for that.
        /// </summary>
        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public List<SingleLinetypeData> LinetypeDataCollection { get => (List<SingleLinetypeData>)this[nameof(LinetypeDataCollection)]; set => this[nameof(LinetypeDataCollection)] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string CsvSaveFolder { get => (string)this[nameof(CsvSaveFolder)]; set => this[nameof(CsvSaveFolder)] = value; }

        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public List<TableColumnsProxy> SelectedColumn { get => (List<TableColumnsProxy>)this[nameof(SelectedColumn)]; set => this[nameof(SelectedColumn)] = value; }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ShowTableSumRow { get => (bool)this[nameof(ShowTableSumRow)]; set => this[nameof(ShowTableSumRow)] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ButtonsPanelCollapsed { get => (bool)this[nameof(ButtonsPanelCollapsed)]; set => this[nameof(ButtonsPanelCollapsed)] = value; }

        /// <summary>
        /// No default value either, so this can be null before the first save.
        /// </summary>
        [UserScopedSetting]
        public StringCollection UserPrefixHistory { get => (StringCollection)this[nameof(UserPrefixHistory)]; set => this[nameof(UserPrefixHistory)] = value; }

        [UserScopedSetting, DefaultSettingValue("400")]
        public int SingleLinetypeDialogWidth { get => (int)this[nameof(SingleLinetypeDialogWidth)]; set => this[nameof(SingleLinetypeDialogWidth)] = value; }

        [UserScopedSetting, DefaultSettingValue("300")]
        public int SingleLinetypeDialogHeight { get => (int)this[nameof(SingleLinetypeDialogHeight)]; set => this[nameof(SingleLinetypeDialogHeight)] = value; }

        [UserScopedSetting, DefaultSettingValue("100")]
        public int SingleLinetypeDialogPositionX { get => (int)this[nameof(SingleLinetypeDialogPositionX)]; set => this[nameof(SingleLinetypeDialogPositionX)] = value; }

        [UserScopedSetting, DefaultSettingValue("100")]
        public int SingleLinetypeDialogPositionY { get => (int)this[nameof(SingleLinetypeDialogPositionY)]; set => this[nameof(SingleLinetypeDialogPositionY)] = value; }
    }
}
