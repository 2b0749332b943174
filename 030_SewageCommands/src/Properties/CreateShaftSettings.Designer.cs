namespace SewageCommands.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.9.0.0")]
    internal sealed partial class CreateShaftSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static CreateShaftSettings defaultInstance = ((CreateShaftSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new CreateShaftSettings())));
        
        public static CreateShaftSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ShaftCover_cache {
            get {
                return ((string)(this["ShaftCover_cache"]));
            }
            set {
                this["ShaftCover_cache"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SMPShaft_cache {
            get {
                return ((string)(this["SMPShaft_cache"]));
            }
            set {
                this["SMPShaft_cache"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Shaft_cache {
            get {
                return ((string)(this["Shaft_cache"]));
            }
            set {
                this["Shaft_cache"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PipeIn_cache {
            get {
                return ((string)(this["PipeIn_cache"]));
            }
            set {
                this["PipeIn_cache"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PipeOut_cache {
            get {
                return ((string)(this["PipeOut_cache"]));
            }
            set {
                this["PipeOut_cache"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Bauwerk_cache {
            get {
                return ((string)(this["Bauwerk_cache"]));
            }
            set {
                this["Bauwerk_cache"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SelectedTab {
            get {
                return ((int)(this["SelectedTab"]));
            }
            set {
                this["SelectedTab"] = value;
            }
        }
    }
}
