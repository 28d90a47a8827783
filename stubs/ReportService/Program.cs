// Stand-in for the report web service that omnimud's "Enviar error" / "Enviar sugerencia" window
// (FrmReports) reaches through omnimud.OmnimudReporting.Reporting: a SOAP 1.1 service with the
// calls SendError and SendSuggestion. It listens on 127.0.0.1 only, appends every report to a file,
// answers each with its reference number (xsd:int, counting from 1) and a storage failure with
// its text (xsd:string). It ends after the idle time, or on Ctrl+C.
// Usage: ReportService [port=8090] [reports file=reports.txt] [idle seconds=300]
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace ReportService
{
    static class Program
    {
        const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            string file = args.Length > 1 ? args[1] : "reports.txt";
            int idle = args.Length > 2 ? int.Parse(args[2]) : 300;
            int count = 0;
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Servicio de informes en http://127.0.0.1:" + port + "/Reporting.asmx; informes en " + Path.GetFullPath(file));
            while (true)
            {
                IAsyncResult wait = listener.BeginGetContext(null, null);
                if (!wait.AsyncWaitHandle.WaitOne(idle * 1000))
                    break;
                HttpListenerContext ctx = listener.EndGetContext(wait);
                XmlElement call = null;
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(ctx.Request.InputStream);
                    // The call is taken from the first element in the Body, whatever the request
                    // path or SOAPAction header; an ASMX service routes by the .asmx path and by
                    // SOAPAction, and refuses a call whose SOAPAction it does not recognize.
                    call = doc.DocumentElement["Body", Soap].FirstChild as XmlElement;
                }
                catch (Exception)
                {
                }
                if (call == null || (call.LocalName != "SendError" && call.LocalName != "SendSuggestion"))
                {
                    // A malformed or unknown call gets a bare 400 with an empty body here, where a
                    // SOAP 1.1 service answers with a Fault envelope and status 500.
                    ctx.Response.StatusCode = 400;
                    ctx.Response.Close();
                    continue;
                }
                string result;
                try
                {
                    StringBuilder report = new StringBuilder("#" + (count + 1) + " " + call.LocalName + "\n");
                    foreach (XmlNode field in call.ChildNodes)
                        report.Append(field.LocalName + ": " + field.InnerText + "\n");
                    File.AppendAllText(file, report.Append("\n").ToString());
                    result = "xsd:int\">" + (++count);
                }
                catch (Exception ex)
                {
                    result = "xsd:string\">" + SecurityElement.Escape(ex.Message);
                }
                Console.WriteLine(call.LocalName + " -> " + result.Substring(result.IndexOf('>') + 1));
                byte[] answer = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + Soap +
                    "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body><" +
                    call.LocalName + "Response xmlns=\"" + call.NamespaceURI + "\"><" + call.LocalName + "Result xsi:type=\"" + result + "</" +
                    call.LocalName + "Result></" + call.LocalName + "Response></soap:Body></soap:Envelope>");
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
            }
            listener.Close();
            Console.WriteLine("Sin peticiones en " + idle + " s: fin.");
        }
    }
}
