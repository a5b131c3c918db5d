/*
 * Wraps one shared HttpClient aimed at the local program on port 9000 so tests can call it
 * synchronously. Get and Post hand back the status and raw body, and Json also requires a 200
 * before parsing.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GARMETRO.Autoconsulta.Tests
{
    /// <summary>Calls the program that run.sh started, as the kiosk front end does.</summary>
    static class Api
    {
        static readonly HttpClient Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:9000/"), Timeout = TimeSpan.FromSeconds(60) };

        public static (HttpStatusCode Status, string Body) Get(string path)
        {
            // Blocking on Result keeps test methods synchronous. A transport failure or timeout
            // surfaces as an AggregateException wrapping the real error.
            var response = Client.GetAsync(path).Result;
            return (response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }

        public static JToken Json(string path)
        {
            var (status, body) = Get(path);
            // Any status other than 200 throws with the path, status and body, so the test shows
            // the server's answer instead of a parse error. Tests that expect an error status call
            // Get instead.
            if (status != HttpStatusCode.OK) throw new Exception(path + ": " + status + " " + body);
            return JToken.Parse(body);
        }

        public static (HttpStatusCode Status, string Body) Post(string path, string json)
        {
            var response = Client.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            return (response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }
    }
}
