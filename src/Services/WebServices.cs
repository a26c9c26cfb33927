/*
 * Fetches a URL's body as a string through one HttpClient shared by every call. The Accept header
 * lives on that shared client, so each call clears it and re-adds application/json before the
 * GetStringAsync whose text is returned.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace EyesAndEars.UWP.Services
{
    public static class WebServices
    {
        private static readonly HttpClient _client = new HttpClient();

        public static async Task<string> GetJSON(string url)
        {
            _client.DefaultRequestHeaders.Accept.Clear();
            using HttpResponseMessage response = await _client.GetAsync(url);
            _client.DefaultRequestHeaders.Accept.Add
                                         (
                                             new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json")
                                         );
            return await _client.GetStringAsync(url);
        }
    }
}
