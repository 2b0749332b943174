using System;
using System.IO;
using System.Net;
using System.Text;
using Manager.Properties;

namespace Manager.Model
{
    /// <summary>
    /// Online activation: sends the login, the version and the request code of this installation
    /// to the licence server (address from the setting LicenceServerUrl) and hands the activation
    /// key it answers with to the licence module.
    /// </summary>
    public class OnlineActivator
    {
        public void PerformActivation(string user, string pass, int version)
        {
            string url = Settings.Default.LicenceServerUrl.TrimEnd('/') + "/activate";
            string form = "user=" + Uri.EscapeDataString(user)
                + "&password=" + Uri.EscapeDataString(pass)
                + "&version=" + version
                + "&request=" + Uri.EscapeDataString(InteropWrapper.Instance.GetRequestCode());
            string key;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] body = Encoding.UTF8.GetBytes(form);
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
                using (var response = (HttpWebResponse)request.GetResponse())
                    key = readText(response).Trim();
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                if (response == null)
                    throw new OnlineActivationException("Keine Verbindung zum Aktivierungsserver: " + ex.Message, false, ex);
                using (response)
                {
                    string message = readText(response).Trim();
                    if (message == "")
                        message = "Aktivierung abgelehnt (" + (int)response.StatusCode + ").";
                    throw new OnlineActivationException(message, false, ex);
                }
            }

            InteropWrapper.Instance.ProcesTheKey(key, version);
            if (!InteropWrapper.Instance.Activated)
                throw new OnlineActivationException(InteropWrapper.Instance.GetMessage(version));
        }

        private static string readText(HttpWebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
