/*
 * Dumps the drawing's named objects dictionary for inspection, either as nested XML or as a
 * tab-indented text listing, then opens the result with the program associated with the file. The
 * XML path (InvokeNew) asks or is told whether to export everything, stores that choice in the
 * shared exportAll flag, and walks the tree recursively through WriteXmlRec. IsPropertyDesired
 * reads the flag to decide which keys are emitted. The text path (InvokeOld) unrolls the walk into
 * fixed nested loops and reuses the same filter, so it follows whatever value exportAll was last
 * given.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using GlobalConfig;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

// ReSharper disable once CheckNamespace
namespace CadPlugin.Commands.Private
{
	// ReSharper disable once InconsistentNaming
	class Nod
	{
		/// <summary>
		/// Set by the three-argument InvokeNew and read by IsPropertyDesired; InvokeOld never sets
		/// it, so it keeps the value from the last XML export, or false if none ran.
		/// </summary>
		private static bool exportAll = false;

		/// <summary>
		/// Accepts a key when full export is on, or when it is an integer either as given or with
		/// underscores removed. For example "12_3" becomes "123" and passes. It also accepts the
		/// listed names. Every other name is filtered out.
		/// </summary>
		static bool IsPropertyDesired(string val)
		{
			if (exportAll)
				return true;

			var noUnderScore = string.Concat(val.Where(c => c != '_'));

			if (int.TryParse(val, out var _) || int.TryParse(noUnderScore, out var _))
				return true;

			switch (val)
			{
				case "CHILD_DATA_RA_STATION":
				case "DATA":
				case "MAIN":
				case "AXIS2D":
				case "ELEMENT":
				case "GRADIENT_VERTEX":
				case "WIDTH_L":
				case "BLOCK":
				case "CHILD_DATA_GRAD_TANG":
				case "CHILD_DATA_GRAD_EDGE":
				case "CHILD_DATA_PROP":
				case "CHILD_DATA_TERR":
				case "SECT_DATA":
				case "CHILD_DATA_TERR_0":
				case "CHILD_DATA_TERR_1":
				case "MORE":
				case "START_POS_MARKER":
				case "C123_AXIS":
				case "C123_QSECT":
				case "C123_AXIS_DATA":
				case "C123_LSECT":
				case "C123_KOTE":
					return true;

				case "0":
				case "1":
				case "2":
				case "3":
				case "4":
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Asks at the command line whether to export the complete dictionary; the only keyword is
		/// Yes, which is also the default, and any other string result gives a partial export.
		/// </summary>
		public static void InvokeNew(Transaction tr, DBDictionary nod)
		{
			var a = new PromptKeywordOptions("Complete NOD?\n");
			a.Keywords.Add("Yes");
			a.Keywords.Default = "Yes";
			a.AllowArbitraryInput = false;
			var resp = Application.DocumentManager.MdiActiveDocument.Editor.GetKeywords(a);
			var res = resp.StringResult.ToLower() == "yes";

			InvokeNew(tr, nod, res);
		}
		/// <summary>
		/// Writes the dictionary as indented UTF-16 XML under a NamedObjectsDictionary root, then
		/// opens the file. The transaction must stay open for the whole call because every entry is
		/// fetched through it.
		/// </summary>
		public static void InvokeNew(Transaction tr, DBDictionary nod, bool exportAll, string fileName = null) 
		{
			Nod.exportAll = exportAll;
			if(fileName == null)
			{
				var docsDir = DirectoryManager.Instance.DocumentsDir;
				// The documents directory is joined without adding a separator, so it must already
				// end with one for the file to land inside it.
				fileName = docsDir + "testNOD.xml";
			}

			string msg = "Export partial";
			if (exportAll)
				msg = "Exporting complete NOD";

			Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(msg);

			using (var writer = new XmlTextWriter(fileName, Encoding.Unicode))
			{
				writer.Indentation = 1;
				writer.IndentChar = '\t';
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();
				writer.WriteStartElement("NamedObjectsDictionary");

				WriteXmlRec(tr, nod, writer);

				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
			// Process.Start on a file path launches the program the system associates with the
			// file's extension.
			Process.Start(fileName);
		}

		/// <summary>
		/// Writes one element per accepted entry and recurses into sub-dictionaries, so the nesting
		/// in the XML mirrors the nesting in the drawing. The filter also applies to dictionaries,
		/// so a rejected dictionary is skipped together with everything below it.
		/// </summary>
		static void WriteXmlRec(Transaction tr, DBDictionary dic, XmlWriter writer)
		{
			foreach (DBDictionaryEntry item in dic)
			{
				if (!IsPropertyDesired( item.Key.Trim()))
				{
					continue;
				}

				// Element names are built from the untrimmed key. An empty key, or one starting
				// with a digit, gets a leading underscore, since XML names cannot start with a
				// digit. Spaces become underscores, so key "0" becomes element "_0" and "A B"
				// becomes "A_B".
				var key = item.Key;
				if (key.Length == 0 || char.IsNumber(key[0]))
					key = "_" + key;
				key = key.Replace(' ', '_');

				writer.WriteStartElement(key);

				// Objects that are neither a dictionary nor an Xrecord still get an empty element,
				// because the start and end tags are written whatever the type.
				var itDb = tr.GetObject(dic.GetAt(item.Key), OpenMode.ForRead);
				  
				var dbIt = itDb as DBDictionary;
				Xrecord xrIt = itDb as Xrecord;
				if (dbIt != null)
				{
					WriteXmlRec(tr, dbIt, writer);
				}
				if (xrIt != null && xrIt.Data != null)
				{
					// Each typed value is rendered as " { TypeCode , Value } " text; a null value
					// leaves the value slot empty.
					StringBuilder sb = new StringBuilder();
					var raList = xrIt.Data.AsArray();
					foreach (var item2 in raList)
						sb.Append(" { " + item2.TypeCode.ToString() + " , " + item2.Value?.ToString() + " } ");

					writer.WriteStartElement("Xrecord");
					var content = sb.ToString();
					// Backslashes in the values are turned into forward slashes before writing.
					content = content.Replace('\\', '/');
					writer.WriteString(content);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Builds a plain-text outline of the named objects dictionary in its own read-only
		/// transaction. Top-level keys are always listed. Below them, dictionaries are marked (D)
		/// and listed without filtering. Xrecords are marked (V) with their values, but only if
		/// IsPropertyDesired accepts the key. Any other object prints Empty Line. Each deeper level
		/// adds one tab.
		/// </summary>
		public static void InvokeOld(Document document)
		{
			var doc = document;
			var cdDb = doc.Database;
			Dictionary<string, string> dict = new Dictionary<string, string>();
			using (Transaction tr = cdDb.TransactionManager.StartTransaction())
			{
				DBDictionary nod = tr.GetObject(cdDb.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
				var sb = new StringBuilder();

				foreach (var it in nod)
				{
					var dbIt = tr.GetObject(nod.GetAt(it.Key), OpenMode.ForRead) as DBDictionary;


					sb.AppendLine(it.Key);
					if (dbIt != null)
					{
						foreach (var it2 in dbIt)
						{
							DBObject itDb = tr.GetObject(dbIt.GetAt(it2.Key), OpenMode.ForRead);
							var dbIt2 = itDb as DBDictionary;

							Xrecord xrIt = itDb as Xrecord;
							if (dbIt2 != null)
							{
								sb.AppendLine("\t" + it2.Key + " (D)");
							}
							else if (xrIt == null)
								sb.AppendLine("\tEmpty Line");
							else if (IsPropertyDesired(it2.Key.Trim()))
							{
								sb.Append("\t" + it2.Key + " (V)");

								var raList = xrIt.Data.AsArray();
								foreach (var item2 in raList)
									sb.Append(" < " + item2.TypeCode.ToString() + "," + item2.Value?.ToString() + " > ");

								sb.AppendLine();
							}
							// The walk is unrolled by hand: each level repeats the same listing
							// and then descends into a sub-dictionary, reaching seven levels of
							// keys below the root.
							if (dbIt2 != null)
							{
								foreach (var it3 in dbIt2)
								{
									DBObject itDb2 = tr.GetObject(dbIt2.GetAt(it3.Key), OpenMode.ForRead);

									var dbIt3 = itDb2 as DBDictionary;
									Xrecord xrIt2 = itDb2 as Xrecord;

									if (it.Key.Contains("QSECT") && (it3.Key == "SECT_DATA" || it3.Key == "MORE"))
									{
										var xrdata = xrIt2.Data;
										var raList = xrdata.AsArray();
									}


									if (dbIt3 != null)
									{
										sb.AppendLine("\t\t" + it3.Key + " (D)");
									}
									else if (xrIt2 == null)
										sb.AppendLine("\t\tEmpty Line");
									else if (IsPropertyDesired(it3.Key.Trim()))
									{
										sb.Append("\t\t" + it3.Key + " (V)");
										var xrdata = xrIt2.Data;

										var raList = xrdata.AsArray();

										foreach (var item2 in raList)
											sb.Append(" < " + item2.TypeCode.ToString() + "," + item2.Value?.ToString() + " > ");

										sb.AppendLine();
									}

									if (dbIt3 != null)
									{
										foreach (var it4 in dbIt3)
										{
											DBObject itDb3 = tr.GetObject(dbIt3.GetAt(it4.Key), OpenMode.ForRead);

											var dbIt4 = itDb3 as DBDictionary;

											Xrecord xrIt3 = itDb3 as Xrecord;

											if (dbIt4 != null)
											{
												sb.AppendLine("\t\t\t" + it4.Key + " (D)");
											}
											else if (xrIt3 == null)
												sb.AppendLine("\t\t\tEmpty Line");
											else if (IsPropertyDesired(it4.Key.Trim()))
											{
												sb.Append("\t\t\t" + it4.Key + " (V)");
												var raList = xrIt3.Data.AsArray();
												foreach (var item2 in raList)
													sb.Append(" < " + item2.TypeCode.ToString() + "," + item2.Value?.ToString() + " > ");

												sb.AppendLine();
											}

											if (dbIt4 != null)
											{
												foreach (var it5 in dbIt4)
												{
													DBObject itDb4 = tr.GetObject(dbIt4.GetAt(it5.Key), OpenMode.ForRead);
													var dbIt5 = itDb4 as DBDictionary;
													Xrecord xrIt4 = itDb4 as Xrecord;

													if (dbIt5 != null)
													{
														sb.AppendLine("\t\t\t\t" + it5.Key + " (D)");
													}
													else if (xrIt4 == null)
														sb.AppendLine("\t\t\t\tEmpty Line");
													else if (IsPropertyDesired(it5.Key.Trim()))
													{
														sb.Append("\t\t\t\t" + it5.Key + " (V)");
														var raList = xrIt4.Data.AsArray();
														foreach (var item2 in raList)
															sb.Append(" < " + item2.TypeCode.ToString() + "," + item2.Value?.ToString() + " > ");

														sb.AppendLine();
													}

													if (dbIt5 != null)
													{
														foreach (var it6 in dbIt5)
														{
															DBObject itDb5 = tr.GetObject(dbIt5.GetAt(it6.Key), OpenMode.ForRead);

															var dbIt6 = itDb5 as DBDictionary;
															Xrecord xrIt6 = itDb5 as Xrecord;

															if (dbIt6 != null)
															{
																sb.AppendLine("\t\t\t\t\t" + it6.Key + " (D)");
															}
															else if (xrIt6 == null)
																sb.AppendLine("\t\t\t\t\tEmpty Line");
															else if (IsPropertyDesired(it6.Key.Trim()))
															{
																sb.Append("\t\t\t\t\t" + it6.Key + " (V)");
																var raList = xrIt6.Data.AsArray();
																foreach (var item2 in raList)
																	sb.Append(" < " + item2.TypeCode.ToString() + "," + item2.Value?.ToString() + " > ");

																sb.AppendLine();
															}

															if (dbIt6 != null)
															{
																foreach (var it7 in dbIt6)
																{
																	DBObject itDb6 = tr.GetObject(dbIt6.GetAt(it7.Key), OpenMode.ForRead);

																	var dbIt7 = itDb6 as DBDictionary;
																	Xrecord xrIt7 = itDb6 as Xrecord;

																	// At the deepest level a sub-dictionary is only
																	// reported, not opened, so anything below it is left
																	// out of the listing.
																	if (dbIt7 != null)
																		sb.AppendLine("\t\t\t\t\t\tMore dictionaries exist!");
																	else if (xrIt7 == null)
																		sb.AppendLine("\t\t\t\t\t\tEmpty Line");
																	else if (IsPropertyDesired(it7.Key.Trim()))
																	{
																		sb.Append("\t\t\t\t\t\t" + it7.Key + " (V)");
																		var raList = xrIt7.Data.AsArray();
																		foreach (var item2 in raList)
																			sb.Append(" < " + item2.TypeCode.ToString() + "," + item2.Value?.ToString() + " > ");

																		sb.AppendLine();
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				// An open dialog is used to pick the target, so the user must choose an existing
				// file, which is then overwritten. If the dialog is cancelled, nothing is written.
				OpenFileDialog ofd = new OpenFileDialog();
				// The text is written only after the whole walk has finished, and the chosen file
				// is then opened with its associated program.
				if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					File.WriteAllText(ofd.FileName, sb.ToString());
					Process.Start(ofd.FileName);
				}
			}
		}
	}
}
