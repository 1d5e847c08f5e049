/*
 * Builds one log string from a response and extra text, printing "n/a" for a null response or null
 * content. The body is not read; only the content object's ToString is printed.
 */
using System.Net.Http;

namespace TorlaNor.Common.Helpers
{
    public static class HttpHelpers
    {
        public static string ToStringInfo(this HttpResponseMessage reponseMessage, string extraInfo)
            {
            return
	            $"Backend call response info:" +
                $"Additional info: {extraInfo}; " +
                $"Server response code: {(reponseMessage != null ? reponseMessage.StatusCode.ToString() : "n/a")};" +
                $"response content: {(reponseMessage != null && reponseMessage.Content != null ? reponseMessage.Content.ToString() : "n/a")};" +
                $"response string: {(reponseMessage != null ? reponseMessage.ToString() : "n/a")}";
        }
    }
}
