/*
 * Builds the TraceSource used by MyTraceSource. It loads the configuration, sets a switch from the
 * configured level, opens a log file under the configured directory and attaches either the text
 * or the HTML listener to it. The file name is chosen by trying numbered variants until one opens.
 * A log that has grown past its size limit is cut down to its tail before the listener gets the
 * stream. File errors are caught here, so the caller gets a source without a file listener instead
 * of an exception.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace MyLog
{
    class MyTraceSourceFactory
    {
        public static TraceSource Create(ref string fileName)
        {
            var source = new TraceSource(" ");
            var config = ConfigFileLoader.Load();
            // With no config or an Off level, the source is returned without this switch or any
            // file listener, so nothing is written to a file.
            if(config != null && config.Level != SourceLevels.Off)
            {
                source.Switch = new SourceSwitch("MyLog") { Level = config.Level };

                var filePath = config.FilePath;
                if (!Directory.Exists(filePath))
                    Directory.CreateDirectory(filePath);

                FileStream fileStream = null;

                fileName = Path.Combine(filePath, config.Name);

                try
                {
                    // GetFirstAvailableName picks the path and also opens fileStream through ref.
                    // CheckFileSize may then close that stream and hand back a new one, so the
                    // listener must be built after both calls.
                    fileName = GetFirstAvailableName(fileName, ref fileStream, config.SaveAsXml);
                    if (fileStream != null)
                    {
                        CheckFileSize(fileName, ref fileStream, config.MaxSizeMB);
                        TextWriterTraceListener writerListener = null;
                        if (config.SaveAsXml)
                        {
                            writerListener = new MyTraceSourceHtmlListener(fileStream)
                            { 
                                Prefix = config.Prefix
                            };
                        }
                        else
                        {
                            writerListener = new MyTraceSourceTxtListener(fileStream)
                            {
                                Prefix = config.Prefix
                            };
                        }
                        // DateTime makes both listeners write the time elapsed since the listener
                        // was created, not the wall-clock time.
                        writerListener.TraceOutputOptions = TraceOptions.DateTime;

                        source.Listeners.Add(writerListener);
                    }
                }
                catch (FileNotFoundException)
                {
                    //No file logging 
                }
                catch(IOException)
                {
                    //Problem with file being processed by other app
                }
                catch (ApplicationException)
                {
                    //Can not find root directory or
                    //Exceeded maximum number of possible log files
                }
            }

            return source;
        }

        /// <summary>
        /// Acts only when the file exceeds the limit; 50 MB gives 50*1024*1024 = 52,428,800 bytes.
        /// The open stream is closed first so the file can be read, the tail is copied to a 'temp'
        /// sibling, and the original is deleted and replaced. A fresh append stream is then
        /// returned through ref. HTML logs are opened with FileMode.Create, so they are empty here
        /// and never trimmed.
        /// </summary>
        private static void CheckFileSize(string currentFile, ref FileStream currentFileStream, long maxFileSizeMB)
        {
            var file = new FileInfo(currentFile);
            var fileSizeBytes = (int)file.Length;
            long maxFileSizeBytes = maxFileSizeMB * 1024 * 1024;
            if (fileSizeBytes > maxFileSizeBytes)
            {
                var tempFile = Path.Combine(Path.GetDirectoryName(currentFile),
                    Path.GetFileNameWithoutExtension(currentFile) + "temp" + Path.GetExtension(currentFile));
                var tempFileStream = new FileStream(tempFile, FileMode.Create);
                var writer = new StreamWriter(tempFileStream);
                currentFileStream.Close();
                var reader = new StreamReader(currentFile);
                var lineCounter = 0;
                while (reader.ReadLine() != null)
                    ++lineCounter;
                int linesToRemove = (int)(lineCounter * 0.75);
                //Move the get pointer at the beginning of the file
                reader.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
                //Copy only last 25% of the log file to the temporary one
                int _cLine = 0;
                String _strLine = "";
                //Read till EndOfStream which can be determined by Null char.
                while ((_strLine = reader.ReadLine()) != null)
                {
                    _cLine++; //Update number of current line
                    //Decide the copying start line
                    if (_cLine >= linesToRemove) 
                        writer.WriteLine(_strLine);
                }
                writer.Flush();
                writer.Close();
                reader.Close();
                // swap old and new file
                File.Delete(currentFile);
                File.Move(tempFile, currentFile);
                currentFileStream = new FileStream(currentFile, FileMode.Append);
            }
        }
        /// <summary>
        /// Tries name0 to name9 with the original extension, plus '.html' for HTML output;
        /// 'log.txt' becomes 'log0.txt' or 'log0.txt.html'. Text logs append to an existing file,
        /// while HTML logs replace it, so each run writes a whole document. An IOException, such as
        /// the file being held by another process, moves on to the next number. After ten failures
        /// the ApplicationException is caught in Create.
        /// </summary>
        private static string GetFirstAvailableName(string fileName, ref FileStream fs, bool createXml = false)
        {
            const int MAX_INCREMENTS = 10;
            var dir = Path.GetDirectoryName(fileName);
            var name = Path.GetFileNameWithoutExtension(fileName);
            var ext = Path.GetExtension(fileName);

            int increment = 0;
            while (increment < MAX_INCREMENTS)
            {
                try
                {
                    fileName = Path.Combine(dir, name + increment + ext);

                    if (createXml)
                        fileName += ".html";

                    fs = new FileStream(fileName, createXml ? FileMode.Create : FileMode.Append);

                    return fileName;
                }
                catch (IOException)
                {
                    if (fs != null)
                        fs.Close();
                    fs = null;
                    ++increment;
                    continue;
                }
            }

            throw new ApplicationException("No available log name found!");
        }
    }
}
