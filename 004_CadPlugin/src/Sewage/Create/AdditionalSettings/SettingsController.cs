/*
 * Start builds a new controller and view on each call, then shows the settings window as a dialog.
 */
using System.Windows;

namespace CadPlugin.Sewage.Create.AdditionalSettings
{
	class SettingsController
	{
		SettingsView view;

		internal static void Start()
		{
			SettingsController c = new SettingsController();
			c.view.ShowDialog();
		}

		SettingsController()
		{
			this.view = new SettingsView();
		}
	}
}
