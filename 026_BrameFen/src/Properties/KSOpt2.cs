namespace BrameFen.Properties
{
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.12.0.0")]
    internal sealed class KSOpt2 : global::System.Configuration.ApplicationSettingsBase
    {

        private static KSOpt2 defaultInstance = ((KSOpt2)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new KSOpt2())));

        public static KSOpt2 Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RAPIN_Apply
        {
            get
            {
                return ((bool)(this["RAPIN_Apply"]));
            }
            set
            {
                this["RAPIN_Apply"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RAPOUT_Apply
        {
            get
            {
                return ((bool)(this["RAPOUT_Apply"]));
            }
            set
            {
                this["RAPOUT_Apply"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2d")]
        public string DrawType
        {
            get
            {
                return ((string)(this["DrawType"]));
            }
            set
            {
                this["DrawType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AttributeProperties {
            get {
                return ((string)(this["AttributeProperties"]));
            }
            set {
                this["AttributeProperties"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AttributeConnectionShaftProperties {
            get {
                return ((string)(this["AttributeConnectionShaftProperties"]));
            }
            set {
                this["AttributeConnectionShaftProperties"] = value;
            }
        }
    }
}
