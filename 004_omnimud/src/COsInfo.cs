using System;

namespace omnimud
{
    /// <summary>
    /// Datos del sistema operativo en uso, para los informes.
    /// </summary>
    public static class COsInfo
    {
        public static string Name
        {
            get { return Environment.OSVersion.Platform + " " + Environment.OSVersion.Version; }
        }

        public static string Edition
        {
            get { return Environment.Is64BitOperatingSystem ? "64 bits" : "32 bits"; }
        }

        public static string ServicePack
        {
            get { return Environment.OSVersion.ServicePack; }
        }
    }
}
