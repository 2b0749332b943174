using CadPlugin.HatchToolbars;
using CadPlugin.HatchToolbars.Persistence;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;

namespace CadPlugin.Properties
{
    /// <summary>
    /// The hatch toolbar's user settings (kept by the .NET settings provider in the user's
    /// settings file).
    /// </summary>
    internal sealed class HatchToolbar : ApplicationSettingsBase
    {
        /// <summary>
        /// A single shared instance, wrapped by Synchronized so access to it is synchronized.
        /// </summary>
        public static HatchToolbar Default { get; } = (HatchToolbar)Synchronized(new HatchToolbar());

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ToolbarOpened { get => (bool)this[nameof(ToolbarOpened)]; set => this[nameof(ToolbarOpened)] = value; }

        /// <summary>
        /// No default value is given here; the list is stored as XML.
        /// </summary>
        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public List<SingleHatchData> HatchDataCollection { get => (List<SingleHatchData>)this[nameof(HatchDataCollection)]; set => this[nameof(HatchDataCollection)] = value; }

        /// <summary>
        /// An empty default means no folder has been chosen yet.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string CsvSaveFolder { get => (string)this[nameof(CsvSaveFolder)]; set => this[nameof(CsvSaveFolder)] = value; }

        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public List<TableColumnsProxy> SelectedColumn { get => (List<TableColumnsProxy>)this[nameof(SelectedColumn)]; set => this[nameof(SelectedColumn)] = value; }

        /// <summary>
        /// New tables get a sum row unless the user turns it off.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ShowTableSumRow { get => (bool)this[nameof(ShowTableSumRow)]; set => this[nameof(ShowTableSumRow)] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ButtonsPanelCollapsed { get => (bool)this[nameof(ButtonsPanelCollapsed)]; set => this[nameof(ButtonsPanelCollapsed)] = value; }

        /// <summary>
        /// No default value is given here.
        /// </summary>
        [UserScopedSetting]
        public StringCollection UserPrefixHistory { get => (StringCollection)this[nameof(UserPrefixHistory)]; set => this[nameof(UserPrefixHistory)] = value; }

        /// <summary>
        /// Until the dialog first saves its size and place, it opens at 400 x 300 at (100, 100).
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("400")]
        public int SingleHatchDialogWidth { get => (int)this[nameof(SingleHatchDialogWidth)]; set => this[nameof(SingleHatchDialogWidth)] = value; }

        [UserScopedSetting, DefaultSettingValue("300")]
        public int SingleHatchDialogHeight { get => (int)this[nameof(SingleHatchDialogHeight)]; set => this[nameof(SingleHatchDialogHeight)] = value; }

        [UserScopedSetting, DefaultSettingValue("100")]
        public int SingleHatchDialogPositionX { get => (int)this[nameof(SingleHatchDialogPositionX)]; set => this[nameof(SingleHatchDialogPositionX)] = value; }

        [UserScopedSetting, DefaultSettingValue("100")]
        public int SingleHatchDialogPositionY { get => (int)this[nameof(SingleHatchDialogPositionY)]; set => this[nameof(SingleHatchDialogPositionY)] = value; }
    }
}
