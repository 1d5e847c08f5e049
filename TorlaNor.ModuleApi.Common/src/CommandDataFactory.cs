/*
 * Builds a checksummed command frame and cuts it into packages for sending. CreateCommandBuffer
 * writes the start tag, the length byte, the command and the data, pads to whole 4-byte words and
 * appends a CRC chained through Crc.CalculateCrc. CreateCommandPackages reads that length byte
 * back to decide how many slices to copy out, so both methods depend on it counting every byte
 * after itself.
 */
using TorlaNor.ModuleApi.Common.Models;
using TorlaNor.ModuleApi.Common.Constants;

namespace TorlaNor.ModuleApi.Common;

public static class CommandDataFactory
{
    private const ByteSize PackageSize = ByteSize.Byte16;

    /// <summary>
    /// Returns the whole 1024-byte array, so bytes after the CRC keep their 0x01 fill; the real end
    /// is found through frame[1].
    /// </summary>
    public static IEnumerable<byte> CreateCommandBuffer(byte command, byte[] data)
    {
        var frame = Enumerable.Repeat((byte)0x01, 1024).ToArray();

        var len = data.Length;

        // INIT HEAD
        frame[0] = AadaModuleConstants.DataStartTag;
        frame[1] = (byte)(len + 5); // [len] [cmd] [data] [crc4]
        frame[2] = command;

        System.Array.Copy(data, 0, frame, 3, len);

        // Pads header plus data to whole words, e.g. len 2: 5 bytes give 1 package and remainder
        // 1, so frame[1] goes from 7 to 10, packages becomes 2, and the CRC fills bytes 8 to 11 of
        // a 12-byte frame.
        var packages = (uint)(len + 3) / 4;
        var otherBytesInPcages = len + 3 - 4 * packages;
        if (otherBytesInPcages > 0)
        {
            for (int i = 0; i <= 4 - otherBytesInPcages; i++)
                frame[3 + len + i] = 0x00;
            frame[1] += (byte)(4 - otherBytesInPcages);
            packages++;
        }

        // Words are read little-endian, matching Crc.VerifyCrc, and the CRC is stored
        // little-endian right after the last covered word.
        uint dword = frame[0] + ((uint)frame[1] << 8) + ((uint)frame[2] << 16) + ((uint)frame[3] << 24);
        uint Crc32 = Crc.CalculateCrc(0xFFFFFFFF, dword);

        for (uint i = 1; i < packages; i++)
        {
            dword = ((uint)frame[4 * i + 3] << 24) + ((uint)frame[4 * i + 2] << 16) + ((uint)frame[4 * i + 1] << 8) +
                    frame[4 * i];
            Crc32 = Crc.CalculateCrc(Crc32, dword);
        }

        frame[4 * packages] = (byte)((uint)((Crc32) & 0x000000FF));
        frame[1 + 4 * packages] = (byte)((uint)((Crc32 & 0x0000FF00) >> 8) & 0x000000FF);
        frame[2 + 4 * packages] = (byte)((uint)((Crc32 & 0x00FF0000) >> 16) & 0x000000FF);
        frame[3 + 4 * packages] = (byte)((uint)((Crc32 & 0xFF000000) >> 24) & 0x000000FF);

        return frame;
    }

    public static IEnumerable<IEnumerable<byte>> CreateCommandPackages(IEnumerable<byte>? commandBuffer)
    {
        if (commandBuffer == null)
        {
            return Enumerable.Empty<IEnumerable<byte>>();
        }
        var commandPackages = new List<IEnumerable<byte>>();
        // frame[1] is the frame length minus 2, so the numerator is length plus 15 and the
        // division rounds up: with 16-byte packages, frame[1] 10 means 12 bytes and one package.
        int packageCount = (commandBuffer.ElementAt(1) - 5 + 7 + 15) / (int)PackageSize;

        var package = new byte[(int)PackageSize];
        for (int i = 0; i < packageCount; i++)
        {
            System.Array.Copy(commandBuffer.ToArray(), i * (int)PackageSize, package, 0, (int)PackageSize);
            commandPackages.Add(new List<byte>(package));
        }

        return commandPackages;
    }
}
