using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using Xunit;

// The tests share one program and one database, and some read totals over all sites: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelnoMex.Tests
{
    /// <summary>
    /// A browser of the started program: one cookie jar, pages and form posts, JSON answers read as dictionaries.
    /// The address comes from WELNOMEX_URL (set by the test command), default http://127.0.0.1:8080/.
    /// </summary>
    public class Site
    {
        public static readonly string Url = Environment.GetEnvironmentVariable("WELNOMEX_URL") ?? "http://127.0.0.1:8080/";
        public readonly HttpClient Http;
        static readonly JavaScriptSerializer Json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

        public Site()
        {
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true };
            Http = new HttpClient(handler) { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(3) };
        }

        public HttpResponseMessage GetResponse(string path) => Http.GetAsync(path).Result;

        public string Get(string path)
        {
            var r = GetResponse(path);
            var body = r.Content.ReadAsStringAsync().Result;
            if (!r.IsSuccessStatusCode) throw new Exception(path + ": " + (int)r.StatusCode + "\n" + body);
            return body;
        }

        public string Post(string path, params (string, string)[] fields)
        {
            var list = new List<KeyValuePair<string, string>>();
            foreach (var (k, v) in fields) list.Add(new KeyValuePair<string, string>(k, v));
            return Read(path, Http.PostAsync(path, new FormUrlEncodedContent(list)).Result);
        }

        public string PostJson(string path, object body) =>
            Read(path, Http.PostAsync(path, new StringContent(Json.Serialize(body), Encoding.UTF8, "application/json")).Result);

        public string Send(string path, HttpContent content) => Read(path, Http.PostAsync(path, content).Result);

        static string Read(string path, HttpResponseMessage r)
        {
            var body = r.Content.ReadAsStringAsync().Result;
            if (!r.IsSuccessStatusCode) throw new Exception(path + ": " + (int)r.StatusCode + "\n" + body);
            return body;
        }

        public static dynamic Parse(string json) => Json.DeserializeObject(json);

        /// <summary>Sends from now on the sign-in page's anti-forgery token in a header, as the pages' script does.</summary>
        public Site WithToken()
        {
            var token = Regex.Match(Get("Authen/Login"), "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            Http.DefaultRequestHeaders.Add("RequestVerificationToken", token);
            return this;
        }

        /// <summary>Signs in as a new user (a MAS_USR row written here) who works on the one site given.</summary>
        public Site SignInOnSite(string siteId)
        {
            var user = 1000 + (Guid.NewGuid().GetHashCode() & 0x3fffffff);
            Db.Execute("INSERT INTO mas_usr (usr_id, site_id) VALUES (@p0, @p1)", user, siteId);
            return SignIn(user.ToString());
        }

        /// <summary>Signs in with a user id of the seed (MAS_USR).</summary>
        public Site SignIn(string userId = "1")
        {
            WithToken();
            Post("Authen/Login", ("user_id", userId));
            return this;
        }
    }
}
