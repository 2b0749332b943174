/*
 * Models one detected CAD installation (AcadProduct) and its user profiles (AcadProfile list-view
 * rows), and performs the install steps for each profile. A caller sets IsLT or IsBricscad, then
 * calls BuildProductInfos, which reads the product's registry key, fills version, language, path,
 * product name and code, and then calls FindProfiles to collect profiles for the variant the flags
 * select. Each found profile becomes a checked ListViewItem, and a NullAcadProfile is added when
 * none is found. CreateShortcut, WriteMenuToProfile and the two WriteAutoload methods read the
 * parent product's fields, so they depend on BuildProductInfos having succeeded, and each returns
 * true without doing anything for rows that are not to be installed.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using IWshRuntimeLibrary;
using System.IO;

namespace _TALNORIO_Setup
{
	/// <summary>
	/// Beschreibung der Klasse AcadProduct: Diese Klasse stellt
    /// eine bei der Installation gefundenes Acad-Produkt dar.
	/// </summary>
	public class AcadProduct
	{
        /// <summary>
        /// Registry version key name as passed to BuildProductInfos, for example "R19.1" or a
        /// Bricscad "Vnn" name; its first three characters go into loader file names, and
        /// WriteMenuToProfile compares it with "R16.2".
        /// </summary>
        protected string m_version;
        /// <summary>
        /// Set only for LT products: the first three characters of the version name, or the whole
        /// name if it is shorter, so "R19.1" gives "R19".
        /// </summary>
        protected string m_sLT_Version;
        /// <summary>
        /// Name of the subkey below the version key. For Bricscad it also becomes the language.
        /// </summary>
        protected string m_curVersion;
        protected string m_language;
        protected string m_productname;
        protected string m_path;
        /// <summary>
        /// Holds AcadProfile objects, or one NullAcadProfile when no profile was found;
        /// FindProfiles appends to it and never clears it.
        /// </summary>
        protected ArrayList m_profiles;
        protected bool m_bIsLT;
        protected bool m_bIsBricscad;
        /// <summary>
        /// Back reference to the installer, used for logging and for the LT extender check in the
        /// tooltip.
        /// </summary>
        protected C123Install m_pInstall;
        /// <summary>
        /// For full products the first three characters of the version, for LT the same as
        /// LT_Version, and for Bricscad the whole version name; used for the .brx file match, the
        /// x64 checks and the ordinal comparison with "R17".
        /// </summary>
        protected string m_cCode;

        public string Version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        public string LT_Version
        {
            get { return m_sLT_Version; }
        }

        public string CurVersion
        {
            get { return m_curVersion; }
            set { m_curVersion = value; }
        }

        public string Language
        {
            get { return m_language; }
            set { m_language = value; }
        }

        public string ProductName
        {
            get { return m_productname; }
            set { m_productname = value; }
        }

        public string Path
        {
            get { return m_path; }
            set { m_path = value; }
        }

        public ArrayList Profiles
        {
            get { return m_profiles; }
            set { m_profiles = value; }
        }

        public bool IsLT
        {
            get { return m_bIsLT; }
            set { m_bIsLT = value; }
        }

        public bool IsBricscad
        {
            get { return m_bIsBricscad; }
            set { m_bIsBricscad = value; }
        }
        public C123Install Installer
        {
            get { return m_pInstall; }
        }

        public string AcadCode
        {
            get { return m_cCode; }
        }

        /// <summary>
        /// IsLT keeps its default of false, so the caller must set IsLT or IsBricscad before
        /// BuildProductInfos, which reads both flags.
        /// </summary>
        public AcadProduct(C123Install pInstall)
        {
            m_pInstall = pInstall;

            m_profiles = new ArrayList();

            m_bIsBricscad = false;

        }
        /// <summary>
        /// Adds profiles only when the requested type matches the product's flags; any other
        /// combination returns at once. Full and LT products take the subkey names under HKCU
        /// ...\&lt;Version&gt;\&lt;CurVersion&gt;\Profiles in their own vendor tree, while Bricscad
        /// has no registry lookup and gets one profile with an empty name.
        /// </summary>
        public void FindProfilesByType(C123Install.EAcadType eAcadType)
        {
            RegistryKey pProfilesKey;

            if (!m_bIsLT && !m_bIsBricscad && eAcadType == C123Install.EAcadType.eAcadFull)      // Vollversion
            {
			    m_pInstall.Output.Write("Suche Acad Profile in Software\\Autodesk\\AutoCAD\\" + this.m_version + "\\" + this.m_curVersion + "\\Profiles", true);
                pProfilesKey = Registry.CurrentUser.OpenSubKey("Software\\Autodesk\\AutoCAD\\" + this.m_version + "\\" + this.m_curVersion + "\\Profiles");
            }
            else if (m_bIsLT && eAcadType == C123Install.EAcadType.eAcadLT)       // LT
            {
			    m_pInstall.Output.Write("Suche Acad LT Profile in Software\\Autodesk\\AutoCAD LT\\" + this.m_version + "\\" + this.m_curVersion + "\\Profiles", true);
                pProfilesKey = Registry.CurrentUser.OpenSubKey("Software\\Autodesk\\AutoCAD LT\\" + this.m_version + "\\" + this.m_curVersion + "\\Profiles");
            }
            else if (m_bIsBricscad && eAcadType == C123Install.EAcadType.eBricscad)       // Bricscad
            {
                AcadProfile pProfile = new AcadProfile(this);
                pProfile.Name = "";
                this.m_profiles.Add(pProfile);
                return;
            }
            else
                return;

            // A missing Profiles key is logged and adds nothing, so FindProfiles may fall back to
            // a NullAcadProfile.
            if (pProfilesKey == null)
            {
			    m_pInstall.Output.Write("  Subkey -> null", true);
            }

            if (pProfilesKey == null)
                return;

            string[] strProfiles = pProfilesKey.GetSubKeyNames();
            if(strProfiles == null)
            {
			    m_pInstall.Output.Write("  Subkeys -> null", true);
            }
            if(strProfiles == null)
                return;
        

            // Every subkey name becomes one profile row, unfiltered and in registry order.
            foreach (string strProfile in pProfilesKey.GetSubKeyNames())
            {
                AcadProfile pProfile = new AcadProfile(this);
                pProfile.Name = strProfile;
                m_profiles.Add(pProfile);
            }
        }

        /// <summary>
        /// Runs the lookup for all three types and then builds the list-view text for each profile.
        /// With no profiles at all, one NullAcadProfile is added so the product still shows up as a
        /// gray row that is never installed.
        /// </summary>
        public void FindProfiles()
        {
            FindProfilesByType(C123Install.EAcadType.eAcadFull);
            FindProfilesByType(C123Install.EAcadType.eAcadLT);
            FindProfilesByType(C123Install.EAcadType.eBricscad);

            if (m_profiles.Count == 0)
            {
                // Added to the list before BuildText, unlike the loop below, but both paths build
                // the text exactly once per row.
                AcadProfile pProfile = new NullAcadProfile(this);
                this.m_profiles.Add(pProfile);
                pProfile.BuildText();
                return;
            }

            foreach (Object pObject in m_profiles)
            {
                AcadProfile pProfile = (AcadProfile)pObject;

                pProfile.BuildText();
            }
        }

        /// <summary>
        /// Reads AcadKey\&lt;sVersionName&gt;\&lt;sCurVersionName&gt;. sRegValueNameLocation names
        /// the value that holds the install path. The method returns false when a required key or
        /// value is missing. CurVersion is set before any check, so it stays set after a false
        /// return. Version and the later fields change only once the checks pass.
        /// </summary>
        public bool BuildProductInfos(RegistryKey AcadKey, string sCurVersionName, string sVersionName, string sRegValueNameLocation)
        {
            if (AcadKey == null || sCurVersionName == null || sVersionName == null || sRegValueNameLocation == null)
                return false;

            this.CurVersion = sCurVersionName;

            RegistryKey pProduktKey = AcadKey.OpenSubKey(sVersionName + "\\" + this.CurVersion);

            // Names in this Vnn list need only the version key, the product key and the path
            // value; Language and ProductName are not read from the registry for them.
            if (m_bIsBricscad && (sVersionName.Contains("V16") ||
                                  sVersionName.Contains("V17") ||
                                  sVersionName.Contains("V18") ||
                                  sVersionName.Contains("V19") ||
                                  sVersionName.Contains("V20") ||
                                  sVersionName.Contains("V21") ||
                                  sVersionName.Contains("V22") ||
                                  sVersionName.Contains("V23") ||
                                  sVersionName.Contains("V24") ||
                                  sVersionName.Contains("V25")) ||
                sVersionName.Contains("V26"))
            {
                if (AcadKey.OpenSubKey(sVersionName) == null ||
                    pProduktKey == null ||
                    pProduktKey.GetValue(sRegValueNameLocation) == null)
                        return false;
            }
            else if (!sVersionName.Contains("R18") &&
                     !sVersionName.Contains("R19") &&
                     !sVersionName.Contains("R20") &&
                     !sVersionName.Contains("R21") &&
                     !sVersionName.Contains("R22") &&
                     !sVersionName.Contains("R23") &&
                     !sVersionName.Contains("R24") ||
                        (AcadKey.OpenSubKey(sVersionName) == null ||
                        pProduktKey == null ||
                        pProduktKey.GetValue("Language") == null ||
                        (!m_bIsBricscad && pProduktKey.GetValue("ProductName") == null) ||
                        pProduktKey.GetValue(sRegValueNameLocation) == null))
                return false;

            this.Version = sVersionName;

            if (m_bIsBricscad && (sVersionName.Contains("V16") ||
                                  sVersionName.Contains("V17") ||
                                  sVersionName.Contains("V18") ||
                                  sVersionName.Contains("V19") ||
                                  sVersionName.Contains("V20") ||
                                  sVersionName.Contains("V21") ||
                                  sVersionName.Contains("V22") ||
                                  sVersionName.Contains("V23") ||
                                  sVersionName.Contains("V24") ||
                                  sVersionName.Contains("V25") ||
                                  sVersionName.Contains("V26")))
            {
                // Bricscad product keys are not read for a language, so the subkey name stands in.
                this.Language = sCurVersionName;
            }
            else
            {
                if (pProduktKey.GetValue("Language") == null)
                    return false;

                this.Language = pProduktKey.GetValue("Language").ToString();
            }

            this.Path =  pProduktKey.GetValue(sRegValueNameLocation).ToString();

            // For Bricscad the name is built, so "V20" gives "Bricscad V20"; other products use
            // the registry ProductName.
            this.ProductName = m_bIsBricscad ? "Bricscad "+sVersionName : pProduktKey.GetValue("ProductName").ToString();

            // Example "R19.1": LT gives AcadCode "R19", a full product gives "R19", and Bricscad
            // keeps the whole version name, so an "x64" in it remains visible to the autoload
            // methods.
            if (m_bIsLT)
            {
                m_sLT_Version = sVersionName.Substring(0, sVersionName.Length > 2 ? 3 : sVersionName.Length);
                m_cCode = m_sLT_Version;
            }
            else if (m_bIsBricscad)
            {
                m_cCode = sVersionName;
            }
            else
            {
                m_cCode = sVersionName.Substring(0,3);
            }

            // Runs last because profile lookup needs Version and CurVersion, and the row text
            // needs ProductName.
            FindProfiles();

            return true;
        }
    }

	/// <summary>
	/// One list-view row per profile: the main text is the product name and the sub item is the
	/// profile name. GetsInstalled, the checkbox state by default, decides whether the install
	/// methods act on the row.
	/// </summary>
	public class AcadProfile : ListViewItem
	{
        protected AcadProduct m_pParent;

        private string m_sName;
        private ToolTip m_ToolTip;

		public AcadProduct Parent
		{
			get{ return m_pParent; }
		}

		/// <summary>
		/// Declared without new, so it hides ListViewItem.Name; it holds the registry profile key
		/// name, which is empty for Bricscad.
		/// </summary>
		public string Name
		{
			get{ return m_sName; }
			set{ m_sName = value; }
		}

        public AcadProfile(AcadProduct pParent)
        {
            m_pParent = pParent;
        }

        /// <summary>
        /// Each call adds another sub item, so it is called once per row. Rows start checked, so
        /// every found profile is selected by default.
        /// </summary>
        public virtual void BuildText()
        {
            Text = m_pParent.ProductName;
            SubItems.Add(m_sName);
            Checked = true;
        }

        public void SetToolTip(ToolTip tToolTip)
        {
            m_ToolTip = tToolTip;
        }

        /// <summary>
        /// Does nothing until SetToolTip has supplied a ToolTip; the text is worked out again on
        /// every call.
        /// </summary>
        public void ShowToolTip(Control control)
        {
            if (m_ToolTip == null)
                return;

            m_ToolTip.SetToolTip(control,GetTooltipText());
        }

        /// <summary>
        /// Shows the install path, plus a warning line for LT products when the installer reports
        /// no LT extender.
        /// </summary>
        public virtual string GetTooltipText()
        {
            string toolTipText;

            toolTipText = m_pParent.Path;

            if (m_pParent.IsLT && !m_pParent.Installer.IsLTExtenderInstalled())
                toolTipText += "\nKein LT Extender installiert!";

            return toolTipText;
        }

        public virtual bool GetsInstalled()
        {
            return Checked;
        }


        /// <summary>
        /// Verknüpfung im Startmenü-Unterordner TALNORIO ingenieursoftware erstellen.
        /// </summary>
        /// <returns>true: Verknüpfung erstellt
        /// false: Verknüpfung nicht erstellt</returns>
        public static bool CreateReggaeShortcut()
		{
            // Static and not tied to a profile. It reads LocationDir from the setup's HKCU key and
            // joins it directly with the file name, so LocationDir must end with a separator. Any
            // exception while creating or saving the link gives false.
            WshShell shell = new WshShell();
            string sDesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Programs).Trim() + @"\TALNORIO ingenieursoftware";
            string sShortcutName = @"\Reggae.lnk";

            try
            {
                RegistryKey Software123cadKey = Registry.CurrentUser.OpenSubKey(@"Software\talnorio");

                if (Software123cadKey == null)
                    return false;

                string sLocationDir = (string)Software123cadKey.GetValue("LocationDir");

                string sPathObj = sDesktopPath + sShortcutName;
                string sTargetPath = sLocationDir + @"Reggae.exe";
                IWshShortcut Shortcut = (IWshShortcut) shell.CreateShortcut(sPathObj);
                Shortcut.TargetPath = sTargetPath;
                Shortcut.IconLocation = Constants.sInstall_ReggaeIconLocation;
                Shortcut.Save();

                return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Verknüpfung im Startmenü-Unterordner TALNORIO ingenieursoftware erstellen.
        /// Verknüpfung im Windows-Desktop-Ordner erstellen.
        /// </summary>
        /// <returns>true: Verknüpfung korrekt erstellt oder kein Erstellen nötig</returns>
        /// <returns>false: Verknüpfung nicht erstellt</returns>
        public bool CreateShortcut()
        {
            // Rows that are not installed count as success, so a caller can AND the results over
            // all rows.
            if (!GetsInstalled())
                return true;

            //Target festlegen
            string sPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory).Trim();
            string sMenuePath = Environment.GetFolderPath(Environment.SpecialFolder.Programs).Trim() + @"\TALNORIO ingenieursoftware";

            if (sPath == null || sMenuePath == null || this.Parent == null)
            {
                Parent.Installer.Output.Write("Fehler beim Erstellen der Verknüpfungen: Desktop- oder Startmenüordner konnten nicht ermittelt werden");
                return false;
            }

            string sExecutable;

            // LT R18 to R20 start acadlt.exe and later LT versions aclt.exe, so LT_Version "R21"
            // gives Path + "\aclt.exe".
            if(Parent.IsLT)
            {
                bool bVerR18ToR20 = Parent.LT_Version.StartsWith("R18") ||
                               Parent.LT_Version.StartsWith("R19") ||
                               Parent.LT_Version.StartsWith("R20");
                sExecutable = Parent.Path + (bVerR18ToR20 ? @"\acadlt.exe" : @"\aclt.exe");
            }
            else if (Parent.IsBricscad)
            {
                sExecutable = Parent.Path + @"\bricscad.exe";
            }
            else
            {
                sExecutable = Parent.Path + @"\acad.exe";
            }

            string sShortcutName;

            // With one profile the shortcut name leaves the profile out. Otherwise the profile
            // name, stripped of invalid path characters, keeps the names apart: "TALNORIO 3.9
            // (<product> - <profile>).lnk".
            if(Parent.Profiles.Count == 1)
                sShortcutName = @"\TALNORIO 3.9 (" + Parent.ProductName + ").lnk";
			else
			{
				string sSanProfilename = this.Name;
				foreach(char cInvalidChar in System.IO.Path.InvalidPathChars)
					sSanProfilename = sSanProfilename.Replace(cInvalidChar.ToString(),"");

				sShortcutName = @"\TALNORIO 3.9 (" + Parent.ProductName + " - " + sSanProfilename + ").lnk";
			}
			

            //Shortcut im Desktop Folder erstellen

            WshShell shell = new WshShell();
            // The two links are tried independently: a failed desktop link is logged and the
            // start-menu link is still attempted. The result is true only when both succeed.
            bool bDesktopShortcut = false;

            try
            {
                string sPathObj = sPath + sShortcutName;
                IWshShortcut Shortcut = (IWshShortcut) shell.CreateShortcut(sPathObj);
                Shortcut.TargetPath = sExecutable;
                Shortcut.IconLocation = Constants.sInstall_IconLocation;
                Shortcut.Save();
                bDesktopShortcut = true;
            }
            catch
            {
                Parent.Installer.Output.Write("Desktop-Verknüpfung zu " + m_pParent.ProductName + ", Profil: " + m_sName + " konnte nicht erstellt werden!");
            }

            //Shortcut im Menü Folder erstellen

            if (!Directory.Exists(sMenuePath))
            {
                // This runs outside the try blocks, so an exception here leaves the method instead
                // of being logged.
                Directory.CreateDirectory(sMenuePath);
            }

            bool bStartmenuShortcut = false;

            try
            {
                string sPathObj = sMenuePath + sShortcutName;
                IWshShortcut Shortcut = (IWshShortcut) shell.CreateShortcut(sPathObj);
                Shortcut.TargetPath = sExecutable;
                Shortcut.IconLocation = Constants.sInstall_IconLocation;
                // The Bricscad start-menu link passes the first .brx file whose name contains
                // AcadCode as its argument, and gets none if no file matches. Full and LT links
                // get the install folder as working directory instead. The desktop link gets
                // neither.
                if (Parent.IsBricscad)
                {
                    if (Directory.Exists(Constants.sInstall_ARXFilePath))
                    {
                        string[] files = Directory.GetFiles(Constants.sInstall_ARXFilePath, "*" + this.Parent.AcadCode + "*.brx");
                        if (files.Length > 0)
                            Shortcut.Arguments = files[0];

                    }
                }
                else
                {
                    Shortcut.WorkingDirectory = Parent.Path;
                }
                Shortcut.Save();
                bStartmenuShortcut = true;

            }
            catch
            {
                Parent.Installer.Output.Write("Eintrag im Startmenü zu " + m_pParent.ProductName + ", Profil: " + m_sName + " konnte nicht erstellt werden!");
            }

            if (bStartmenuShortcut && bDesktopShortcut)
                Parent.Installer.Output.Write("Verknüpfungen zu " + m_pParent.ProductName + ", Profil: " + m_sName + " wurden erstellt.");

            return (bStartmenuShortcut && bDesktopShortcut);
        }

        /// <summary>
        /// Static, so it is shared by every profile: the hint box appears at most once per process,
        /// however many Bricscad rows are written.
        /// </summary>
        static bool menuMessageDisplayed = false;

        public bool WriteMenuToProfile()
        {
            if (!GetsInstalled())
                return true;

            // Bricscad rows get only the hint and return false, which callers see as menus not
            // written.
            if (m_pParent.IsBricscad)
            {
                if (!menuMessageDisplayed)
                {
                    MessageBox.Show("Bitte verwenden Sie eventuell Befehl: MFLEISTE.", "TALNORIO Menüs und Werkzeugleisten");
                }
                menuMessageDisplayed = true;

                return false;
            }

            string menu;
            string group;
            

            // Both branches build the same group value, the nine-character prefix followed by the
            // Support subfolder of the setup's startup directory; only the registry root differs.
            if (m_pParent.IsLT)
            {
                menu = "Software\\Autodesk\\AutoCAD LT";
                group = "TALNORIO " + System.Windows.Forms.Application.StartupPath + "\\Support\\TALNORIO";
            }
            else
            {
                menu = @"Software\Autodesk\AutoCAD";
                group = "TALNORIO " + System.Windows.Forms.Application.StartupPath + "\\Support\\TALNORIO";
            }

            string sVersion = m_pParent.Version + "\\" + 
                              m_pParent.CurVersion + "\\Profiles\\" + 
                              this.m_sName + "\\General Configuration";


            // "R16.2" and codes that sort ordinally at or after "R17" update the profile's CUI
            // file; "R16.0" has code "R16" and falls through to the Menus key below.
            if (m_pParent.Version == "R16.2" || string.CompareOrdinal(m_pParent.AcadCode,"R17")>=0)
            {
                //ab R16.2 über die .cui-Datei des Profils
                CAcadCuiUpdater pCuiUpdater = new CAcadCuiUpdater(Constants.sInstall_ReplaceSupportPath + "\\Support");

                menu = menu + "\\" + sVersion;
                RegistryKey pConfigKey = Registry.CurrentUser.OpenSubKey(menu);

                if (pConfigKey == null)
				    return false;

                // MenuFile holds the menu path without extension; the key is closed whatever Run
                // returns.
                bool bUpdated = pCuiUpdater.Run(pConfigKey.GetValue("MenuFile")?.ToString() + ".CUI");         //Update cui
                pConfigKey.Close();

                if (!bUpdated)
                    return false;

                m_pParent.Installer.Output.Write("Menü-Einträge zu " + m_pParent.ProductName + ", Profil: " + m_sName + " wurden erstellt.");

                return true;
            }

            // Older releases list menu groups as Group1, Group2, ... values under the profile's
            // Menus key, which is opened writable here.
            menu = menu + "\\" +
                   m_pParent.Version + "\\" +
                   m_pParent.CurVersion + "\\Profiles\\" +
                   this.m_sName + "\\Menus";

            RegistryKey pProfileKey = Registry.CurrentUser.OpenSubKey(menu, true);

            if (pProfileKey == null)
				return false;

            int Num;
            string line;
            Object pObj;

            Num = 0;

            // Scans Group1 upward and stops at the first missing value or at a value starting with
            // the prefix, so line names either that existing entry, which is overwritten, or the
            // first free slot. Example: Group1 and Group2 hold other menus and Group3 is absent,
            // so Group3 is written; if Group2 already starts with the prefix, it is replaced. A
            // non-string value makes the cast throw.
            do
            {
                Num++;
                line = "Group" + Num.ToString();       //Bezeichner
                pObj = pProfileKey.GetValue(line);

                if (pObj != null)
                {
                    string sValue = (string) pObj;

                    if(sValue != null && sValue.Length >= 9 && sValue.Substring(0,9)=="TALNORIO ")
                    break;
                }
            }
            while (pObj != null);

            pProfileKey.SetValue(line, group);
	        m_pParent.Installer.Output.Write("Menü-Einträge zu " + m_pParent.ProductName + ", Profil: " + m_sName + " wurden erstellt.");
            return true;
        }



        /// <summary>
        /// Registers the managed loader under HKLM. The key path holds no profile name, so every
        /// checked profile of one product writes the same key. CreateSubKey under LocalMachine
        /// needs write access, and an exception from it leaves the method.
        /// </summary>
        public bool WriteAutoloadNETToProfile()
        {
            if (!GetsInstalled())
                return true;

            //Install-Verzeichnis des TALNORIO-Setup ermitteln
            RegistryKey Software123cadKey = Registry.CurrentUser.OpenSubKey(@"Software\talnorio");

            if (Software123cadKey == null)
                return false;

            string sLocationDir = (string)Software123cadKey.GetValue("LocationDir");


            //AutoLoader-Verzeichnis bestimmen

            string sAppKeyPath,sLoaderFile,sAppName;

            sLoaderFile = @"";
			// The " NET" suffix keeps this application key apart from the one
			// WriteAutoloadObjectRXToProfile writes.
			sAppName = "TALNORIO ingenieursoftware NET";

            if (m_pParent.IsLT)
            {
                sAppKeyPath = "SOFTWARE\\Autodesk\\AutoCAD LT";
                sAppKeyPath += "\\" + m_pParent.Version + "\\" + m_pParent.CurVersion + "\\Applications\\" + sAppName;
                sLoaderFile = "Autocad.dll";
            }
            else if (m_pParent.IsBricscad)
            {
                // 32-bit Windows or an x64 build, going by AcadCode, uses the plain ObjectDRX key;
                // a build without x64 on 64-bit Windows uses the Wow6432Node key. The Bricscad
                // path uses Version only, not CurVersion.
                if (!Environment.Is64BitOperatingSystem || m_pParent.AcadCode.Contains("x64"))
                {
                    sAppKeyPath = @"Software\Bricsys\ObjectDRX\";
                }
                else
                {
                    sAppKeyPath = @"Software\Wow6432Node\Bricsys\ObjectDRX\";
                }
                sAppKeyPath += m_pParent.Version + "\\Applications\\" + sAppName;
                sLoaderFile = "Bricscad.dll";
            }
            else
            {
                sAppKeyPath = "SOFTWARE\\Autodesk\\AutoCAD";
                sAppKeyPath += "\\" + m_pParent.Version + "\\" + m_pParent.CurVersion + "\\Applications\\" + sAppName;
                sLoaderFile = "Autocad.dll";
            }

            //Anwendungsschlüssel öffnen und setzen
            RegistryKey pAppSection = Registry.LocalMachine.CreateSubKey(sAppKeyPath);

            pAppSection.SetValue("DESCRIPTION", "TALNORIO 3.9");
            // Same LOADCTRLS value as the native loader entry; MANAGED 1 appears only on this one.
            pAppSection.SetValue("LOADCTRLS", 2, RegistryValueKind.DWord);
            pAppSection.SetValue("MANAGED", 1, RegistryValueKind.DWord);
            pAppSection.SetValue("LOADER", sLocationDir + sLoaderFile);

            return true;
        }


        /// <summary>
        /// Same pattern as the managed loader, but for the native module and without a MANAGED
        /// value. The loader file name depends on version, sub-version and Windows bitness.
        /// </summary>
        public bool WriteAutoloadObjectRXToProfile()
        {
            if (!GetsInstalled())
                return true;
             
            //Install-Verzeichnis des TALNORIO-Setup ermitteln
            RegistryKey Software123cadKey = Registry.CurrentUser.OpenSubKey(@"Software\talnorio");

            if (Software123cadKey == null)
                return false;

            string sLocationDir = (string)Software123cadKey.GetValue("LocationDir");

            //AutoLoader-Verzeichnis setzen

            string sAppKeyPath="";
            string sLoaderFile="";
			string sAppName = "TALNORIO ingenieursoftware";

            if (m_pParent.IsBricscad)
            {
                // Version.Substring(0, 3) below requires a version of at least three characters.
                bool bx64 = m_pParent.AcadCode.Contains("x64");

                if (!Environment.Is64BitOperatingSystem || bx64)
                {
                    sAppKeyPath = @"Software\Bricsys\ObjectDRX\";
                    // A version starting "V20" with "x64" in it gives "TALNORIO_3_9_V20_x64.brx".
                    // Without "x64" on 64-bit Windows, the _Win32 name under Wow6432Node is used.
                    sLoaderFile = "TALNORIO_3_9_" + m_pParent.Version.Substring(0, 3) + (bx64 ? "_x64" : "") + ".brx";
                }
                else
                {
                    sAppKeyPath = @"Software\Wow6432Node\Bricsys\ObjectDRX\";
                    sLoaderFile = "TALNORIO_3_9_" + m_pParent.Version.Substring(0, 3) + "_Win32.brx";
                }
                // Appended after the file name choice, so both bitness cases share the same
                // Version\Applications\<name> tail.
                sAppKeyPath += m_pParent.Version + "\\Applications\\" + sAppName;
            }
            else
            {
                sAppKeyPath = m_pParent.IsLT ? @"SOFTWARE\Autodesk\AutoCAD LT" : @"SOFTWARE\Autodesk\AutoCAD";
                sAppKeyPath += @"\" + m_pParent.Version + "\\" + m_pParent.CurVersion + @"\Applications\" + sAppName;

                // The fifth character is the sub version. On 64-bit Windows "R19.1" gives
                // "TALNORIO_3_9_R19_1_x64.arx" and "R20.0" gives "TALNORIO_3_9_R20_x64.arx". A zero,
                // or a version of four characters or fewer, adds no suffix.
                string sSubVersion = m_pParent.Version.Length > 4 ? m_pParent.Version.Substring(4, 1) : "0";
                sSubVersion = (sSubVersion != "0" ? "_" + sSubVersion : "");

                if (Environment.Is64BitOperatingSystem)
                {
                    sLoaderFile = "TALNORIO_3_9_" + m_pParent.Version.Substring(0, 3) + sSubVersion + "_x64.arx";
                }
                else
                {
                    sLoaderFile = "TALNORIO_3_9_" + m_pParent.Version.Substring(0, 3) + sSubVersion + ".arx";
                }
            }

            // Opens the existing key or creates it, so a repeat run overwrites the same values.
            RegistryKey pAppSection = Registry.LocalMachine.CreateSubKey(sAppKeyPath);

            pAppSection.SetValue("DESCRIPTION", "TALNORIO 3.9");
            pAppSection.SetValue("LOADCTRLS", 2, RegistryValueKind.DWord);
            pAppSection.SetValue("LOADER", sLocationDir + sLoaderFile);

            return true;
        }


    }

	/// <summary>
	/// Placeholder row for a product without profiles: grayed text, a fixed note in place of a
	/// profile name, and a fixed tooltip.
	/// </summary>
	public class NullAcadProfile : AcadProfile
	{
        public NullAcadProfile(AcadProduct pParent) : base(pParent)
        {
        }

        /// <summary>
        /// Unlike the base class it leaves Checked unset, so the row starts unchecked.
        /// </summary>
        public override void BuildText()
        {
			Text = m_pParent.ProductName;
			SubItems.Add("Kein Profil vorhanden");
			ForeColor = Color.Gray;
        }

        /// <summary>
        /// Ignores the checkbox, so even a ticked placeholder row makes every install method return
        /// true without doing anything.
        /// </summary>
        public override bool GetsInstalled()
        {
            return false;
        }

        public override string GetTooltipText()
        {
            return "Diese AutoCAD-Version wurde noch nicht gestartet oder wurde deinstalliert!";
        }
    }
}
