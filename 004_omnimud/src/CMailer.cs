/*
 * Sends a bug or suggestion report to a web endpoint as an HTTP GET and returns the server's reply
 * text. SendReport reads the global options through CRegistro to choose a proxy, builds the query
 * string with URL-encoded fields, then fetches it with WebClient.
 */
using System.Net;
using System.Web;
using System.Windows.Forms;

namespace omnimud
{
    public static class CMailer
    {
        /// <summary>
        /// The numeric value is what goes into the type parameter: Bug is 1 and suggestion follows
        /// as 2.
        /// </summary>
        public enum FormReportType
        {
            Bug = 1,
            suggestion
        };

        public static string SendReport(FormReportType _report_type, string name, string email, string msg)
        {
            COptions opc;
            WebClient Cliente = new WebClient();
            
            //Comprobamos si tenemos que poner proxy o no...
            opc = CRegistro.GetGlobalOptions();
            // NoProxy and any unlisted value leave the WebClient's own default proxy setting
            // unchanged.
            switch (opc.ProxyType)
            {
                case COptions.ProxyConfigType.NoProxy:
                    break;
                case COptions.ProxyConfigType.Automatic:
                    // Automatic takes the system default proxy and authenticates with the current
                    // user's credentials.
                    Cliente.Proxy = WebProxy.GetDefaultProxy();
                    Cliente.Proxy.Credentials = CredentialCache.DefaultCredentials;
                    break;
                case COptions.ProxyConfigType.Manual:
                    Cliente.Proxy = new WebProxy(opc.ProxyHost, opc.ProxyPort);
                    break;
                default:
                    break;
            }
            //Primero preparamos el string con todos los datos...
            string parametros = "http://www.mudclient.example/send_report.php?type=" + ((int)_report_type).ToString() + "&name=" + HttpUtility.UrlEncode(name) +
                "&email=" + HttpUtility.UrlEncode(email) + "&report=" + HttpUtility.UrlEncode(msg);

            // DownloadString blocks until the reply arrives and throws on network or HTTP failure;
            // the body is returned unparsed.
            return Cliente.DownloadString(parametros);
        }
    }
}
