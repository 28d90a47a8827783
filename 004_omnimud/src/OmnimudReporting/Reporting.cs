using System;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace omnimud.OmnimudReporting
{
    /// <summary>
    /// Client of the report web service (SOAP). Both calls answer an object: the service's own
    /// failures come back as a string, a bug's reference number as an int.
    /// </summary>
    [WebServiceBinding(Name = "ReportingSoap", Namespace = "http://tempuri.org/")]
    public class Reporting : SoapHttpClientProtocol
    {
        public Reporting()
        {
            this.Url = global::omnimud.Properties.Settings.Default.ReportingServiceUrl;
        }

        [SoapDocumentMethod("http://tempuri.org/SendError", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public object SendError(string productVersion, DateTime date, string guid, string os, string name, string email, string report,
            string attachmentName, byte[] attachment, string logName, byte[] log, int priority)
        {
            return this.Invoke("SendError", new object[] { productVersion, date, guid, os, name, email, report, attachmentName, attachment, logName, log, priority })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/SendSuggestion", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public object SendSuggestion(string productVersion, DateTime date, string guid, string os, string name, string email, string report)
        {
            return this.Invoke("SendSuggestion", new object[] { productVersion, date, guid, os, name, email, report })[0];
        }
    }
}
