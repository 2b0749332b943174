/*
 * Prompts at the command line for a height delta and a list of field lengths, and builds a
 * UserSettings object from the answers. The last accepted answers are kept in static fields and
 * offered as defaults on the next call; at first these are 0.3 and "2". The method returns null as
 * soon as either prompt ends with a status other than OK.
 */
using Autodesk.AutoCAD.EditorInput;
using CadPlugin.PointReduction.PerformanceTesting;

using System;
using System.Linq;
using System.Text;

namespace CadPlugin.PointReduction.CAD
{
	class UserSettingsHelper
	{
		static double LastHeightDelta;
		static string LastTableCellWidth;
		static UserSettingsHelper()
		{
			LastHeightDelta = 0.3;
			LastTableCellWidth = "2";
		}
		public static UserSettings GetUserSettings(Editor ed)
		{
			UserSettings settings = new UserSettings();
			var heightDelta = new PromptDoubleOptions("Height delta:");
			heightDelta.DefaultValue = LastHeightDelta;
			var resultHeightDelta = ed.GetDouble(heightDelta);
			if (resultHeightDelta.Status != PromptStatus.OK)
				return null;

			settings.HeightDelta = resultHeightDelta.Value;
			LastHeightDelta = settings.HeightDelta;

			var fieldLenghtPrompt = new PromptStringOptions("Field lengths (split by ';' , duplicate for offset(2;2) ): ");
			fieldLenghtPrompt.DefaultValue = LastTableCellWidth;
			var fieldLengthStr = ed.GetString(fieldLenghtPrompt);
			if (fieldLengthStr.Status != PromptStatus.OK)
				return null;

			var lengths = fieldLengthStr.StringResult.Split(';');
			if (lengths == null || !lengths.Any())
				return null;

			settings.FieldLength.Clear();
			// convert lengths from string to double, and set offset for identical double lengths
			double previousLength = -1;
			foreach (var xyCellLength in lengths)
			{
				double currentCellLength;
				if (DoubleHelper.TryParseInvariant(xyCellLength, out currentCellLength))
				{
					// previousLength starts at -1, so only a positive earlier length can trigger
					// an offset. For example, "2;2;3" gives 2 with no offset, 2 with an offset,
					// and 3 with no offset. Entries that fail to parse are skipped and leave
					// previousLength unchanged, so "2;x;2" also marks the second 2 as offset.
					bool applyOffset = previousLength > 0 ? Math.Abs(currentCellLength - previousLength) < 0.0001 : false;
					settings.FieldLength.Add(new PointsTableCellSettings(currentCellLength, applyOffset));
					previousLength = currentCellLength;
				}
			}

			// The raw input is remembered even when some of its entries were skipped.
			LastTableCellWidth = fieldLengthStr.StringResult;

			// When no entry parsed, a single length of 1 is used, and "1" becomes the next default
			// so the prompt matches what was actually applied.
			if (settings.FieldLength.Count == 0)
			{
				settings.FieldLength.Add(new PointsTableCellSettings(1, false));
				LastTableCellWidth = "1";
			}
			return settings;
		}
	}
}
