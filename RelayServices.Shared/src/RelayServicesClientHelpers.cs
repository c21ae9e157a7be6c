using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace RelayServices.Shared
{
    public static class RelayServicesClientHelpers
    {
        /// <summary>
        /// Sends PATCH through SendAsync. Failures are written to the console and rethrown, so
        /// callers never take a failed send for a response.
        /// </summary>
        public static async Task<HttpResponseMessage> PatchAsync(this HttpClient client, string path, HttpContent iContent)
        {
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
                    // A timeout or cancellation surfaces here as TaskCanceledException.
                    response = await client.SendAsync(request);
                }
                catch (TaskCanceledException e)
                {
                    Console.WriteLine("ERROR: " + e.ToString());
                    throw;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
            return response;
        }
    }
}
