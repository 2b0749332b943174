/*
 * Creates the COM wrapper for section data; if COM fails to start, it shows a message box
 * suggesting running as admin, then rethrows the exception to the caller.
 */
using C123InteropWrapper;
using CadPlugin.Common;
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices;

namespace BrameFen.CADModels.LSection
{
	public class LSCOMWrapper
	{
		public static COM123CADWrapper CreateWrapper()
		{
			try
			{
				return new COM123CADWrapper();
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				const string message = "Unable to start COM\nTry starting as admin.";
				MessageBox.Show(message, "COM error", MessageBoxButton.OK,
					MessageBoxImage.Hand);
				throw;
			}
		}
	}
}
