/*
 * Converts a DWA XML file into an ISYBAU XML file in three steps: it loads the document, builds
 * the Identifikation through ConverterDwa.FromDwa, and saves it with IsybauSave, timing and
 * tracing each step. Each expected failure ends the method early with an error message box. Only a
 * run that completes all three steps shows the success box.
 */
using System.Windows.Forms;
using System.Xml;
using Isybau2015;
using MyLog;
namespace Inventory.Model.DWA
{
	internal class ConvertManager
	{
		internal static void ConvertDwaToIsybau(string dwaFullFileName, string isybauFullFileName)
		{
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
			try
			{
				sw.Start();
				// Sum of the per-step times. The stopwatch is restarted after each step, so the
				// final trace reports load time plus conversion time plus save time.
				long tm = 0;

				MyTraceSource.Information("Dwa to isybau convert start");
				XmlDocument xmldwa = new XmlDocument();
				try
				{
					xmldwa.Load(dwaFullFileName);
				}
				catch (XmlException ex)
				{
                    string err = $"DWA file {System.IO.Path.GetFileName(dwaFullFileName)} is invalid xml. At line: {ex.LineNumber} at column: {ex.LinePosition}";
                    MyTraceSource.Error(err);
                    MessageBox.Show(err, "Dwa load error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					// Returning inside the try still runs the finally block, which stops the
					// stopwatch.
					return;
				}
				
				tm += sw.ElapsedMilliseconds;
				MyTraceSource.Information($"  DWA file loaded. Elapsed: {sw.ElapsedMilliseconds} ms");
				sw.Restart();

				Identifikation id = null;
				try
				{
					id = ConverterDwa.FromDwa(xmldwa);
				}
				catch (XmlException ex)
				{
                    string err = $"DWA file xml format is invalid! {ex}";
                    MyTraceSource.Error(err);
					MessageBox.Show(err, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				catch (DwaFormatException)
				{
					// FromDwa raises this when the root is not DATA or has no HG child. Unlike the
					// other failures, this one is not traced.
					string err = "File <" + System.IO.Path.GetFileName(dwaFullFileName) + "> is not DWA file!";
					MessageBox.Show(err, "Dwa to isybau convert error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				tm += sw.ElapsedMilliseconds;
				MyTraceSource.Information($"  DWA to Isybau finished. Elapsed: {sw.ElapsedMilliseconds} ms");
				sw.Restart();

				try
				{
					IsybauSave.SaveToXMLFile(isybauFullFileName, id, true, true);
				}
				catch (XmlException ex)
				{
                    string err = $"Unable to save isybau XML file. {ex}";
                    MyTraceSource.Error(err);
					MessageBox.Show(err, "isybau save error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				sw.Stop();
				tm += sw.ElapsedMilliseconds;
				MyTraceSource.Information($"Dwa to isybau convert end. Elapsed: {tm} ms");
				MessageBox.Show("Converted successfully!", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			finally
			{
				sw.Stop();
			}
		}
	}
}
