/*
 * Each Browser owns one HttpClient with its own cookie container, so every instance is a separate
 * session. Get and Post block on the response and keep its status, final path and decoded HTML for
 * the tests to check. Parallel runs are turned off, so tests that share the one site and database
 * run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BookStore2.Tests
{
    // One visitor's session (cookies kept) on the site that test.sh started at BOOKSTORE_URL.
    public class Browser
    {
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
        {
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("BOOKSTORE_URL") ?? "http://127.0.0.1:18080/")
        };

        public HttpStatusCode Status { get; private set; }
        public string Url { get; private set; }
        public string Html { get; private set; }

        public static Browser Admin()
        {
            var admin = new Browser();
            admin.Post("User/Login", ("Username", "admin"), ("Password", "admin123"));
            return admin;
        }

        public void Get(string path)
        {
            Read(client.GetAsync(path).Result);
        }

        public void Post(string path, params (string Name, string Value)[] fields)
        {
            Post(path, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Name, f.Value))));
        }

        public void Post(string path, HttpContent content)
        {
            Read(client.PostAsync(path, content).Result);
        }

        private void Read(HttpResponseMessage response)
        {
            Status = response.StatusCode;
            // The handler follows redirects, so RequestMessage is the last request and Url is
            // where the redirects ended.
            Url = response.RequestMessage.RequestUri.PathAndQuery;
            // Decoding lets assertions use plain characters such as quotes.
            Html = WebUtility.HtmlDecode(response.Content.ReadAsStringAsync().Result);
        }
    }
}
