using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Inventory.Model.Documents
{
    /// <summary>
    /// Attaches and detaches documents of a sewer object; stored paths are relative to the
    /// documents directory base.
    /// </summary>
    class DocumentsManager
    {
        /// <summary>
        /// Adds documents to the main object and copies them to the object's folder or to the shared folder.
        /// </summary>
        public static void AddDocuments(Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen ab, params FileData[] files)
        {
            // Every target folder is derived from the location, so a missing Lage stops before any
            // file is copied.
            if (ab.Lage == null)
                throw new NullReferenceException("Lage information of the Abwassertechnische is null!");
            var ortsteil = ab.Lage.Ortsteilname;
            var strasse = ab.Lage.Strassenname;
            var sigle = ab.Objektbezeichnung;
            var subtype = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwasserExtensions.GetSubtypeString(ab);

            foreach (var file in files)
            {
                // Calculate the absolute path to the object's folder (parent folder of a document).
                var baseDirectory = DirectoryStructure.GetObjectDirectoryAbsolutePath(ortsteil, strasse, sigle, subtype, file.ProjectName);

                // Copy the file to the target destination:
                // either to the global shared folder or to the object's project folder,
                // or use the path of an existing file
                var newDocPath = baseDirectory;
                // Shared files are stored once in the shared folder and only referenced, while
                // project files get their own copy under the object's folder.
                if (file.SharedFile == true)
                {
                    // Use shared files
                    // File can be from project's or global folder
                    if (DirectoryStructure.IsDocumentsPath(file.SourceFilePath) == false)
                    {
                        // Path is outside, try to copy to shared
                        var destinationFolder = DirectoryStructure.GetSewageSharedFolderAbsolutePath();
                        // Only the file name is kept, so two sources with the same name collide in
                        // the shared folder; the second is not copied and gets logged.
                        var destinationPath = destinationFolder + Path.DirectorySeparatorChar + file.FileName;

                        // Recreate folders if need be
                        var destoinationFile = new FileInfo(destinationPath);
                        // Directory.Create does nothing if the folder already exists, so it is run
                        // on every call.
                        destoinationFile.Directory.Create();

                        // Copy to shared location
                        if (File.Exists(destinationPath))
                            MyLog.MyTraceSource.Error($"Destination file exists: {destinationPath} for source file: {file.SourceFilePath}");
                        else
                            File.Copy(file.SourceFilePath, destinationPath);

                        // Set the file path
                        newDocPath = DirectoryStructure.SharedDirectory + Path.DirectorySeparatorChar +  file.FileName;
                    }
                    else
                    {
                        // Path is inside document directory
                        newDocPath = DirectoryStructure.GetDocumentsRelativePath(file.SourceFilePath);
                    }
                }
                else
                {
                    // Do not use shared files
                    // Copy to project folder
                    if (file.Date != null)
                    {
                        // A dated document goes into a subfolder named from the date, e.g.
                        // baseDirectory + date string + separator + file name.
                        newDocPath += DirectoryStructure.GetDateString(file.Date.Value) + Path.DirectorySeparatorChar;
                        if (!Directory.Exists(newDocPath))
                            Directory.CreateDirectory(newDocPath);
                    }
                    // baseDirectory must end with a separator, because the name is appended
                    // without one.
                    newDocPath += file.FileName;

                    // Recreate folders if need be
                    var info = new FileInfo(newDocPath);
                    info.Directory.Create();

                    // Copy to project
                    if (File.Exists(newDocPath))
                        MyLog.MyTraceSource.Error($"Destination file exists: {newDocPath} for source file: {file.SourceFilePath}");
                    else
                        File.Copy(file.SourceFilePath, newDocPath);
                    // Set the new path and demote to relative path to the Documents directory.
                    newDocPath = DirectoryStructure.GetDocumentsRelativePath(newDocPath);
                }


                // Add document to the list
                var doc = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Dokument(ab);
                // Stores the relative path, which RemoveDocument later matches exactly and appends
                // to DocumentsDirectoryBase.
                doc.Dateiname = newDocPath;
                // Runs even when the copy was skipped because the target existed, so the entry
                // then points to the file already on disk.
                ab.Dokuments.Add(doc);
            }
        }

        /// <summary>
        /// Removes the first document whose stored path matches exactly, deletes the file, then
        /// removes its folder once the folder holds no files.
        /// </summary>
        public static void RemoveDocument(Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen ab, string relativePath)
        {
            // Remove the document from the AbwassertechnischeAnlagen object
            Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Dokument docToRemove = null;
            foreach (var doc in ab.Dokuments)
            {
                // Separators compared alike: the caller rebuilds the path with Path.GetDirectoryName, which
                // gives '/' under Mono while the stored names keep '\'.
                if (doc.Dateiname.Replace('\\', Path.DirectorySeparatorChar) == relativePath.Replace('\\', Path.DirectorySeparatorChar))
                {
                    docToRemove = doc;
                    break;
                }
            }
            // A path with no matching document still leads to a delete attempt on disk.
            if (docToRemove != null)
                ab.Dokuments.Remove(docToRemove);


            // Remove it from disk ...
            var absolutePath = DirectoryStructure.DocumentsDirectoryBase + relativePath;
            if (!File.Exists(absolutePath))
                MyLog.MyTraceSource.Error($"File to be deleted not found: {absolutePath}");
            else
                File.Delete(absolutePath);
            // ... and its directory if empty.
            var dir = Path.GetDirectoryName(absolutePath);
            // Only files are counted; Directory.Delete without recursion still throws if
            // subfolders remain, which is caught below.
            if (Directory.Exists(dir) && Directory.GetFiles(dir).Length == 0)
            {
                try
                {
                    Directory.Delete(dir);
                }
                catch (IOException)
                {
                    MyLog.MyTraceSource.Error($"Directory can't be deleted: {dir}");
                }
            }

            MyLog.MyTraceSource.Information($"Removed document: {relativePath} for object: {ab.Objektbezeichnung}");

        }
    }


    /// <summary>
    /// Describes one file to attach; call SetSourceFile before use, because SourceFilePath can only
    /// be set there.
    /// </summary>
    class FileData
    {
        public string SourceFilePath { get; private set; }
        public string FileName { get; set; }
        public string ProjectName { get; set; }
        public bool SharedFile { get; set; }
        public DateTime? Date { get; set; }

        /// <summary>
        /// With no destFileName the source's own file name is kept, e.g. "C:\a\b.pdf" gives
        /// "b.pdf".
        /// </summary>
        public void SetSourceFile(string source, string destFileName = null)
        {
            SourceFilePath = source;
            if (destFileName != null)
                FileName = destFileName;
            else
                FileName = Path.GetFileName(source);
        }
    }


}
