/*
 * Turns a hex text config into encrypted 16-byte frames. Set RawConfigFile, call Process with an
 * engine, then read CryptedBuffer. Each line is parsed to bytes and zero-padded to a multiple of
 * 16. It is then cut into frames that are encrypted one at a time, in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNor.Abstractions.Security;
using TorlaNor.Common.Helpers;

namespace TorlaNor.Common.Security;
public class ConfigFileCryptoManager : IConfigFileCryptoManager
{
    public ConfigFileCryptoManager()
    {
        CryptedBuffer = new List<byte[]>();
    }

    public String RawConfigFile { get; set; }
    public IList<byte[]> CryptedBuffer {get; }

    public void Process(ITorlaNorEncryptionEngine torlaNorEncryptionEngine)
    {
        if(string.IsNullOrEmpty(RawConfigFile))
        {
            throw new NullReferenceException("Config file data is empty or null");
        }

        string[] tmcData;

        try
        {
            // Spaces are removed and the text is split on any kind of line break. Empty entries
            // are kept, but an empty line parses to no bytes and adds no frame.
            tmcData = RawConfigFile.Replace(" ", "").Split(new string[] { Environment.NewLine, "\n", "\r\n", "\r" }, StringSplitOptions.None);
        }
        catch
        {
            throw new Exception("");
        }

        if (tmcData == null)
        {
            throw new NullReferenceException("");
        }

        var linesToSend = new List<byte[]>();


        foreach (var line in tmcData)
        {
            var buffer = line.HexToBytes();
            linesToSend.Add(this.AddPadding(buffer));
        }

        // The buffer is cleared only after every line has parsed, so a line that throws leaves the
        // previous result untouched. A second Process call replaces the frames rather than
        // appending to them.
        CryptedBuffer.Clear();
        foreach (var lineToSend in linesToSend)
        {
            var numberOfFrames = lineToSend.Length / 16;

            for (int num = 0; num < numberOfFrames; num++)
            {
                var dataFrame = new byte[16];
                Array.Copy(lineToSend, num * 16, dataFrame, 0, 16);
                CryptedBuffer.Add(torlaNorEncryptionEngine.Encrypt(dataFrame));
            }
        }
    }

    /// <summary>
    /// Rounds the length up to the next multiple of 16 with trailing zero bytes, so 20 bytes become
    /// 32.
    /// </summary>
    private byte[] AddPadding(byte[] data)
    { 
        var reminder = data.Length % 16;
        var div = data.Length / 16;

        if(reminder == 0)
        {
            return data;
        }
        
        var result = new byte[16*div + 16];
        Array.Copy(data, result, data.Length);

        return result;
    }
}
