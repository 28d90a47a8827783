using System;
using System.Security.Cryptography;
using System.Text;

namespace omnimud
{
    /// <summary>
    /// Cifra las contraseñas guardadas en el registro: AES con clave fija y salida en Base64,
    /// que no contiene el separador del registro.
    /// </summary>
    public static class CEncriptar
    {
        private static readonly byte[] _key = Encoding.ASCII.GetBytes("omnimud-clave-de-contrasenias-32");
        private static readonly byte[] _iv = Encoding.ASCII.GetBytes("omnimud-vector16");

        private static byte[] Transform(byte[] data, bool encrypt)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform t = encrypt ? aes.CreateEncryptor(_key, _iv) : aes.CreateDecryptor(_key, _iv))
                return t.TransformFinalBlock(data, 0, data.Length);
        }

        public static string CryptString(string text)
        {
            if (string.IsNullOrEmpty(text)) return "";
            return Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(text), true));
        }

        /// <summary>
        /// Devuelve "" si el texto no es un valor cifrado con CryptString.
        /// </summary>
        public static string DecryptString(string text)
        {
            if (string.IsNullOrEmpty(text)) return "";
            try
            {
                return Encoding.UTF8.GetString(Transform(Convert.FromBase64String(text), false));
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
