/*
 * Reads a text file embedded in the running assembly under the name "<assembly
 * name>.Resources.<filename>" and returns its whole content decoded as UTF-8.
 */
using System.Text;
using System.Reflection;
using System.IO;

namespace omnimud
{
    public static class CResources
    {
        public static string GetResource(string filename)
        {
            string str_resource = "";
            Assembly execAssembly;
            execAssembly = Assembly.GetExecutingAssembly();
            string exec_assembly = execAssembly.GetName().Name;
            StreamReader sr_reader = new StreamReader(execAssembly.GetManifestResourceStream(exec_assembly + ".Resources." + filename), Encoding.UTF8);
            str_resource = sr_reader.ReadToEnd();
            sr_reader.Close();
            return str_resource;
        }
    }
}
