/*
 * Computes a table-driven, bit-reflected CRC-32 over a byte array, starting from all ones and
 * inverting the result.
 */
namespace omnimud
{
    public static class Crc32
    {
        static uint[] table;

        public static uint ComputeChecksum(byte[] bytes)
        {
            uint dwCrc = uint.MaxValue;
            uint dwPolynomial = 0xEDB88320;

            // The 256-entry table is rebuilt on every call and stored in the static field before
            // the bytes are processed.
            table = new uint[256];
            uint value = 0;

            for (uint i = 0; i < table.Length; i++)
            {
                value = i;
                for (int j = 8; j > 0; j--)
                {
                    if ((value & 1) == 1)
                        value = (value >> 1) ^ dwPolynomial;
                    else
                        value >>= 1;
                }
                table[i] = value;
            }

            for (int i = 0; i < bytes.Length; i++)
            {
                byte index = (byte)(((dwCrc) & 0xFF) ^ bytes[i]);
                dwCrc = (dwCrc >> 8) ^ table[index];
            }

            return ~dwCrc;
        }
    }
}
