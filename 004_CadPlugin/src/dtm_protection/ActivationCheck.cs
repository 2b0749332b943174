/*
 * Checks on a background task whether this installation is activated: it looks for a file in the
 * plug-in's own folder whose name starts with the characters 4 and 7, posts that name prefixed by
 * a random digit to a web server, and compares the reply with an MD5 hex string built from the
 * same digit and name. The outcome is left in IsActivated, ErrorCode and ErrorMessage, and
 * ResultsReadyEvent is raised on the worker thread once they are set, so listeners must marshal
 * back to a UI thread themselves.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.Collections.Specialized;
using System.Reflection;
using System.IO;
using System.Security.Cryptography;

namespace CadPlugin.dtm_protection
{
    public class ActivationCheck
    {
        public event System.Action ResultsReadyEvent;
        private void onResultsReadyEvent() { if (ResultsReadyEvent != null) ResultsReadyEvent(); }

        public bool IsActivated
        { get; private set; }

        public string ErrorMessage
        { get; private set; }

        public int ErrorCode
        { get; private set; }

        private int code = 0;

        public ActivationCheck()
        {
            IsActivated = false;
            var randomBytes = new byte[1];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(randomBytes);
            // A random byte modulo 10 gives one digit from 0 to 9; the same digit is sent in the
            // request and used in decodeResponse, so it must stay fixed for the object's lifetime.
            code = randomBytes[0] % 10;
        }

        public void StartCheck()
        {
            Task.Factory.StartNew(() => {
                //make sure to run on other thread
                string location = Assembly.GetExecutingAssembly().Location;
                // Cuts the path at the last backslash to get the folder holding the assembly.
                location = location.Substring(0, location.LastIndexOf('\\'));
                var allFiles = Directory.GetFiles(location); //all files in this folder
                string serialNumber = "";
                foreach (var file in allFiles)
                {
                    string fileName = file.Substring(file.LastIndexOf('\\') + 1);
                    if ((fileName[0] == '4') && (fileName[1] == '7'))
                    {
                        serialNumber = fileName;
                        break;
                    }
                }

                if (serialNumber == "")
                {
                    IsActivated = false;
                    ErrorMessage = "Id not found!";
                    ErrorCode = 1; //no id found
                }
                else
                {
                    try
                    {
                        //id found, send request
                        using (var client = new WebClient())
                        {
                            client.Proxy = null; //should prevent slow calling  webserver on some pcs, don't know why
                            var values = new NameValueCollection
                            {
                                ["id"] = code.ToString() + serialNumber
                            };

                            string url = "http://activation.example/123temp_activation.php";

                            var response = client.UploadValues(url, "POST", values);

                            string responseString = Encoding.Default.GetString(response);

                            // ErrorCode 3 means the server answered but the reply did not match;
                            // ErrorMessage is left unset in that case.
                            IsActivated = decodeResponse(responseString, serialNumber);
                            if (IsActivated) ErrorCode = 0; else ErrorCode = 3;
                        }
                    }
                    catch (Exception)
                    {
                        IsActivated = false;
                        ErrorMessage = "Error contacting web server.";
                        ErrorCode = 2; //web server not reachable
                    }
                }

                onResultsReadyEvent();
            });
        }

        private bool decodeResponse(string str, string id)
        {
            str = str.ToLower();
            var md5 = MD5.Create();
            // The hash input is the digit, then the character 1, then the id; digit 3 and id 47ab
            // give the ASCII text 3147ab.
            var input = Encoding.ASCII.GetBytes(code.ToString() + "" + "1" + id);
            var hash = md5.ComputeHash(input);
            var sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            // Both sides are lowercased, so the comparison ignores hex letter case.
            return (String.Compare(sb.ToString().ToLower(), str) == 0);
        }
    }
}
