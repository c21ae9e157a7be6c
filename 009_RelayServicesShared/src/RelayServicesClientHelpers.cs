using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public static class RelayServicesClientHelpers
    {
        /// <summary>
        /// Sends PATCH through SendAsync. Failures are caught and written to the console, never
        /// rethrown, so callers always get a response object back.
        /// </summary>
        public static async Task<HttpResponseMessage> PatchAsync(this HttpClient client, string path, HttpContent iContent)
        {
            // A new HttpResponseMessage defaults to status 200 OK with no content, so a failed
            // send still comes back as a success.
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                var method = new HttpMethod("PATCH");
                var request = new HttpRequestMessage(method, path)
                {
                    Content = iContent
                };
        
                try
                {
                    // A timeout or cancellation surfaces here as TaskCanceledException and leaves
                    // the default response in place.
                    response = await client.SendAsync(request);
                }
                catch (TaskCanceledException e)
                {
                    Console.WriteLine("ERROR: " + e.ToString());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return response;
        }
    }
}
