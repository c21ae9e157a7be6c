using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace Backend.Tests
{
    /// <summary>A browser's session on the web site: GETs, and form posts that carry the page's hidden fields.</summary>
    public sealed class WebSession : IDisposable
    {
        private readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
        {
            BaseAddress = new Uri("http://127.0.0.1:7800/"),
            Timeout = TimeSpan.FromMinutes(3)
        };

        /// <summary>Starts the site (and the stand-ins) with its README start command.</summary>
        public static void StartSite() => StandIns.Run("3CXAgentGreetingWeb/start.sh");

        public string Html { get; private set; } = "";
        public HttpResponseMessage Response { get; private set; }

        public HttpResponseMessage Get(string path) => Keep(http.GetAsync(path).Result);

        /// <summary>Posts the current page's form back to it with these fields set.</summary>
        public HttpResponseMessage Post(string path, Dictionary<string, string> fields, string fileField = null, string fileName = null, byte[] file = null)
        {
            var values = Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            foreach (var field in fields) values[field.Key] = field.Value;
            HttpContent content;
            if (file == null)
                content = new FormUrlEncodedContent(values);
            else
            {
                var multipart = new MultipartFormDataContent();
                foreach (var value in values) multipart.Add(new StringContent(value.Value), value.Key);
                multipart.Add(new ByteArrayContent(file), fileField, fileName);
                content = multipart;
            }
            return Keep(http.PostAsync(path, content).Result);
        }

        /// <summary>Follows a postback link of the page: __doPostBack(target, argument).</summary>
        public HttpResponseMessage PostBack(string path, string target, string argument, Dictionary<string, string> fields = null)
        {
            var all = new Dictionary<string, string>(fields ?? new Dictionary<string, string>()) { ["__EVENTTARGET"] = target, ["__EVENTARGUMENT"] = argument };
            return Post(path, all);
        }

        /// <summary>The text of the element with this client id.</summary>
        public string Text(string clientId)
        {
            var match = Regex.Match(Html, "id=\"" + Regex.Escape(clientId) + "\"[^>]*>([^<]*)<");
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }

        private HttpResponseMessage Keep(HttpResponseMessage response)
        {
            Response = response;
            Html = response.Content.ReadAsStringAsync().Result;
            return response;
        }

        public void Dispose() => http.Dispose();
    }
}
