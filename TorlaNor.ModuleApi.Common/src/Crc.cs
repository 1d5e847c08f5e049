/*
 * Checksums data as 32-bit little-endian words with a bitwise CRC and checks a stored CRC against
 * the words before it. VerifyCrc uses the same word order and starting value as
 * CommandDataFactory, so a frame built there checks out here.
 */
namespace TorlaNor.ModuleApi.Common
{
    public static class Crc
    {
        /// <summary>
        /// crcPosition must be a multiple of 4; the CRC covers the words before it and is read
        /// little-endian from crcPosition, e.g. 4 hashes bytes 0 to 3 and compares with bytes 4 to
        /// 7.
        /// </summary>
        public static bool VerifyCrc(byte[] data, int crcPosition)
        {
            if (crcPosition % 4 != 0)
            {
                return false;
            }

            var packageCount = (uint)(crcPosition / 4);
            uint dword = ((uint)data[3] << 24) + ((uint)data[2] << 16) + ((uint)data[1] << 8) + data[0];
            uint Crc32 = CalculateCrc(0xFFFFFFFF, dword);

            for (uint i = 1; i < packageCount; i++)
            {
                dword = ((uint)data[4 * i + 3] << 24) + ((uint)data[4 * i + 2] << 16) + ((uint)data[4 * i + 1] << 8) +
                        data[4 * i];
                Crc32 = CalculateCrc(Crc32, dword);
            }

            var crcValue = ((uint)data[crcPosition + 3] << 24) + ((uint)data[crcPosition + 2] << 16) +
                           ((uint)data[crcPosition + 1] << 8) + data[crcPosition];

            if (crcValue == Crc32)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// One word step: XOR the word into the register, then 32 MSB-first shifts with polynomial
        /// 0x04C11DB7; chains start from 0xFFFFFFFF, with no final XOR.
        /// </summary>
        public static uint CalculateCrc(uint init, uint data)
        {
            uint reg = init ^ data;

            for (int i = 0; i < 32; i++)
            {
                if ((reg & 0x80000000) > 0)
                    reg = ((reg << 1) & 0xFFFFFFFF) ^ 0x04C11DB7;
                else
                    reg = (reg << 1) & 0xFFFFFFFF;
            }

            return reg;
        }
    }
}
