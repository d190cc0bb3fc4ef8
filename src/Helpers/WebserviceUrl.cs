using System.Net;

namespace FendaRex.Solmeza.Helpers
{
    /// <summary>
    /// Plain GET of a lookup url
    /// </summary>
    public static class WebserviceUrl
    {
        public static HttpWebResponse CallUrl(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            // This call blocks. Non-success status codes throw WebException, and the caller must
            // dispose the response.
            return (HttpWebResponse)request.GetResponse();
        }
    }
}
