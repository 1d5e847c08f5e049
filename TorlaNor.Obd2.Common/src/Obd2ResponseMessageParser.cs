/*
 * Turns a flattened ELM327 reply (no spaces or line breaks, headers on) into results for mode 01
 * PIDs 00 and 01, mode 04 and the trouble-code modes. Each public parser tries a fixed list of
 * header texts in order and uses the first one found. For most headers, GetSmallestCpuIdMessage
 * first keeps only the frames from the lowest-numbered sender, and the data is then read at fixed
 * character offsets after the header. Any exception inside a parser, including out-of-range
 * substrings and hex parse errors, is rethrown as FormatException with the original as its inner
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TorlaNor.Obd2.Common.Codes;
using TorlaNor.Obd2.Common.Helpers;

namespace TorlaNor.Obd2.Common
{
    public static class Obd2ResponseMessageParser
    {
        /// <summary>
        /// From 0100{X} command
        /// </summary>        
        public static bool ParseResponseFor0100(string response)
        {

            //From ISO document pag. 28 - 29:
            //Example: 18DAF110 10 14 49 00 55 00 00 00 > 00101000 00000000 00000000 01010101 00000000 00000000 00000000 01010101
            //The definition of the individual bits for Parameter IDs 01 through 20 is:
            //byte 1: "41 00  55 00 00 00 55 00 00 00 55 00 00 00   --   18 DA F1 10 10 14 49 00"
            //byte 2: "41 00  55 00 00 00 55 00 00 00 55 00 00 00   --   18 DA F1 10 10 14 49 00"
            //byte 3: "41 00  55 00 00 00 55 00 00 00 55 00 00 00   --   18 DA F1 10 10 14 49 00"

            try
            {
                // Offsets count characters: a four-character header plus the two-digit sender id
                // puts the reply bytes at index 6, so 416B10 followed by 4100 returns true.
                if (response.Contains("416B"))
                {
                    response = GetSmallestCpuIdMessage(response, "416B");  
                    return response.Substring(6, 4) == "4100";                    
                }
                
                if (response.Contains("486B"))
                {
                    response = GetSmallestCpuIdMessage(response, "486B");                     
                    return response.Substring(6, 4) == "4100";
                }

                if (response.Contains("86F1"))
                {
                    response = GetSmallestCpuIdMessage(response, "86F1");
                    return response.Substring(6, 4) == "4100";
                }
                
                // TrimPrefix keeps 7E8 and drops anything before it; 7E8 plus two more digits puts
                // 4100 at index 5, as in 7E8064100.
                if (response.Contains("7E8"))
                {
                    response = response.TrimPrefix("7E8");                    
                    return response.Substring(5, 4) == "4100";
                }

                if (response.Contains("18DAF1"))
                {
                    // The six-character header 18DAF1, the two-digit sender id and two more digits
                    // put 4100 at index 10.
                    response = GetSmallestCpuIdMessage(response, "18DAF1");                 
                    return response.Substring(10, 4) == "4100";
                }

                // A reply with none of the known headers counts as unsupported rather than as an
                // error.
                return false;
                
            }
            catch (Exception ex)
            {
                throw new FormatException("Fail parsing 0100 comamand", ex);
            }
        }

        /// <summary>
        /// From 0101{X} command
        /// </summary>        
        public static int ParseResponseFor0101(string response)
        {           
            //From ISO document pag. 29:
            //Example: 18DAF110 06 41 01 81 07 65 04 > 10000001 (A6=0) = 130

            try
            {
                if (response.Contains("416B"))
                {
                    response = GetSmallestCpuIdMessage(response, "416B");                    
                    if (response.Substring(6, 4) == "4101")
                    {
                        // Reads one hex digit: the second digit of the byte that follows 4101.
                        return int.Parse(response.Substring(11, 1), NumberStyles.HexNumber);
                    }
                }
                else if (response.Contains("486B"))
                {
                    response = GetSmallestCpuIdMessage(response, "486B");                    
                    if (response.Substring(6, 4) == "4101")
                    {
                        return int.Parse(response.Substring(11, 1), NumberStyles.HexNumber);
                    }
                }
                else if (response.Contains("86F1"))
                {
                    response = GetSmallestCpuIdMessage(response, "86F1");                    
                    if (response.Substring(6, 4) == "4101")
                    {
                        return int.Parse(response.Substring(11, 1), NumberStyles.HexNumber);
                    }
                }
                else if (response.Contains("7E8"))
                {
                    response = response.TrimPrefix("7E8");
                    if (response.Substring(5, 4) == "4101")
                    {
                        return int.Parse(response.Substring(10, 1), NumberStyles.HexNumber);
                    }
                }
                else if (response.Contains("18DAF1"))
                {
                    response = GetSmallestCpuIdMessage(response, "18DAF1");                 
                    if (response.Substring(10, 4) == "4101")
                    {
                        // With the example above and its spaces removed, 18DAF11006410181076504
                        // has 4101 at index 10, and the digit at index 15 is the 1 of 81, so the
                        // result is 1.
                        return int.Parse(response.Substring(15, 1), NumberStyles.HexNumber);
                    }
                }

                // Reached when no header matches or the matched header is not followed by 4101;
                // the catch below wraps it.
                throw new Exception("Parsing sequence not found in response message.");

            }
            catch (Exception ex)
            {
                throw new FormatException("Fail parsing 0101 comamand", ex);
            }
        }

        /// <summary>
        /// From 04{X} command
        /// </summary>        
        public static bool ParseResponseFor04(string response)
        {
            //From ISO document pag. 32:
            //Example: 18DAF110 01 44

            try
            {
                // Exact match only; NO DATA can reach this point because ExecuteObd2Command04Async
                // does not reject it, and it is taken as success.
                if (response.ToUpper() == "NO DATA")
                {
                    return true;
                }

                if (response.Contains("416B"))
                {
                    response = GetSmallestCpuIdMessage(response, "416B");                    
                    // Only the two characters after the header and sender id are compared, so a
                    // reply with 44 at that position is a success.
                    return response.Substring(6, 2) == "44";
                }
                else if (response.Contains("486B"))
                {
                    response = GetSmallestCpuIdMessage(response, "486B");                    
                    return response.Substring(6, 2) == "44";
                }
                else if (response.Contains("86F1"))
                {
                    response = GetSmallestCpuIdMessage(response, "86F1");
                    return response.Substring(6, 2) == "44";
                }
                else if (response.Contains("7E8"))
                {
                    response = response.TrimPrefix("7E8");
                    return response.Substring(5, 2) == "44";
                }
                else if (response.Contains("18DAF1"))
                {
                    response = GetSmallestCpuIdMessage(response, "18DAF1");
                    return response.Substring(10, 2) == "44";
                }

                return false;                
            }
            catch (Exception ex)
            {
                throw new FormatException("Fail parsing 04 comamand", ex);
            }
        }

        /// <summary>
        /// From {0703 | 0307} command
        /// </summary>        
        public static IList<string> ParseResponseForTroubleCode(string response)
        {
            //From ISO document pag. 32:
            //Example: 18DAF1103 734370 43 > P0001 [P0143] 

            try
            {
                // For these three headers the separator is the first eight characters of the
                // filtered reply: the header, the sender id and the next two digits. Each frame
                // that shares that prefix is split off, leaving only its data digits.
                if (response.Contains("416B"))
                {
                    response = GetSmallestCpuIdMessage(response, "416B");                    
                    return ParseErrorCodes(response, new[] { response.Substring(0, 8) });                    
                }
                else if (response.Contains("486B"))
                {
                    response = GetSmallestCpuIdMessage(response, "486B");                    
                    return ParseErrorCodes(response, new[] { response.Substring(0, 8) });                    
                }
                else if (response.Contains("87F1"))
                {
                    response = GetSmallestCpuIdMessage(response, "87F1");                    
                    return ParseErrorCodes(response, new[] { response.Substring(0, 8) });                    
                }
                else if (response.Contains("7E8"))
                {
                    // Replies with header 7E8 skip the sender filter and go to the parser that
                    // reads a code count; 18DAF1 replies go to the parser that reads up to three
                    // codes per frame.
                    response = response.TrimPrefix("7E8");
                    return ParseErrorCodesForProtocols06_08(response, new[] { "7E8" });                    
                }
                else if (response.Contains("18DAF1"))
                {
                    response = GetSmallestCpuIdMessage(response, "18DAF1");
                    return ParseErrorCodesForProtocols07_09(response, new[] { "18DAF1" });                    
                }

                // No known header was found; this empty exception becomes the inner exception of
                // the FormatException below.
                throw new Exception();
            }
            catch (Exception ex)
            {
                throw new FormatException("Fail parsing Trouble codes", ex);
            }
        }
        /// <summary>
        /// Reads each frame as up to three four-character codes in a row and drops groups of 0000;
        /// anything past twelve characters in a frame is ignored. For the segment 01430300 it
        /// returns 0143 and 0300.
        /// </summary>
        private static IList<string> ParseErrorCodes(string response, string[] stringSeparators)
        {
            var errorCodes = new List<string>();
            var splittedMessage = response.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
            foreach (var message in splittedMessage)
            {
                if (message.Length >= 4 && message.Substring(0, 4) != "0000") errorCodes.Add(message.Substring(0, 4));
                if (message.Length >= 8 && message.Substring(4, 4) != "0000") errorCodes.Add(message.Substring(4, 4));
                if (message.Length >= 12 && message.Substring(8, 4) != "0000") errorCodes.Add(message.Substring(8, 4));
            }

            return errorCodes;
        }
        /// <summary>
        /// Finds the codes in the first frame by locating the first 43, or 47 if there is no 43,
        /// and dropping it along with the two digits after it; later frames lose their first four
        /// characters. Codes are then read as in ParseErrorCodes, with AAAA groups also dropped.
        /// Returns null if the first frame holds neither 43 nor 47.
        /// </summary>
        private static IList<string> ParseErrorCodesForProtocols07_09(string response, string[] stringSeparators)
        {
            var errorCodes = new List<string>();
            var splittedMessage = response.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < splittedMessage.Length; i++)
            {
                if (i == 0)
                {
                    if (splittedMessage[i].Contains("43"))
                    {
                        // For the segment 1006430201430000, 43 is at index 4 and the text from
                        // index 8 is 01430000, which gives the single code 0143.
                        splittedMessage[i] = splittedMessage[i].Substring(splittedMessage[i].IndexOf("43") + 4);
                    }
                    else if (splittedMessage[i].Contains("47"))
                    {
                        splittedMessage[i] = splittedMessage[i].Substring(splittedMessage[i].IndexOf("47") + 4);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    splittedMessage[i] = splittedMessage[i].Substring(4);
                }
            }

            foreach (var message in splittedMessage)
            {
                if (message.Length >= 4 && message.Substring(0, 4) != "0000" && message.Substring(0, 4) != "AAAA") errorCodes.Add(message.Substring(0, 4));
                if (message.Length >= 8 && message.Substring(4, 4) != "0000" && message.Substring(4, 4) != "AAAA") errorCodes.Add(message.Substring(4, 4));
                if (message.Length >= 12 && message.Substring(8, 4) != "0000" && message.Substring(8, 4) != "AAAA") errorCodes.Add(message.Substring(8, 4));
            }

            return errorCodes;
        }
        /// <summary>
        /// Reads the two digits after the first 43 or 47 as a hex count of codes. It then joins the
        /// code digits of all frames and cuts exactly that many four-character codes from the
        /// joined text. If the first frame holds neither 43 nor 47, the count stays 0 and the list
        /// is empty; if the joined text is too short, Substring throws and the caller reports a
        /// FormatException.
        /// </summary>
        private static IList<string> ParseErrorCodesForProtocols06_08(string response, string[] stringSeparators)
        {
            var errorCodes = new List<string>();

            var quantity = 0;
            var completeResponse = string.Empty;
            var splittedMessage = response.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < splittedMessage.Length; i++)
            {
                if (i == 0)
                {
                    if (splittedMessage[i].Contains("43"))
                    {
                        // For the segment 06430201430300, 43 is at index 2, so the count is 02,
                        // which is 2. The text from index 6 is 01430300, which yields 0143 and
                        // 0300.
                        quantity = Convert.ToInt32(splittedMessage[i].Substring(splittedMessage[i].IndexOf("43") + 2, 2), 16);
                        splittedMessage[i] = splittedMessage[i].Substring(splittedMessage[i].IndexOf("43") + 4);
                    }
                    else if (splittedMessage[i].Contains("47"))
                    {
                        quantity = Convert.ToInt32(splittedMessage[i].Substring(splittedMessage[i].IndexOf("47") + 2, 2), 16);
                        splittedMessage[i] = splittedMessage[i].Substring(splittedMessage[i].IndexOf("47") + 4);
                    }
                }
                else
                {
                    // Continuation frames lose two digits at the front and two at the end before
                    // being joined.
                    splittedMessage[i] = splittedMessage[i].Substring(2);
                    splittedMessage[i] = splittedMessage[i].Substring(0, splittedMessage[i].Length - 2);
                }

                completeResponse += splittedMessage[i];
            }

            for (int i = 0; i < quantity; i++)
            {
                errorCodes.Add(completeResponse.Substring(4 * i, 4));
            }

            return errorCodes;
        }

        /// <summary>
        /// Splits the reply at each occurrence of the header and reads the first two characters of
        /// each segment as a hex sender id. Only segments with the lowest id are kept, and they are
        /// rejoined with the header in front of each. For 486B10AA486B18BB the result is 486B10AA.
        /// An empty split makes Min throw, and a segment shorter than two characters makes
        /// Substring throw; callers report both as FormatException.
        /// </summary>
        private static string GetSmallestCpuIdMessage(string message, string splitString)
        {
            var splittedMessage = message.Split(new[] { splitString }, StringSplitOptions.RemoveEmptyEntries);
            var minCpuId = splittedMessage.Min((x) => int.Parse(x.Substring(0, 2), NumberStyles.HexNumber));
            var smallestCouIdMessages = splittedMessage.Where((x) => int.Parse(x.Substring(0, 2), NumberStyles.HexNumber) == minCpuId);
            return splitString + string.Join(splitString, smallestCouIdMessages);
        }
    }
}
