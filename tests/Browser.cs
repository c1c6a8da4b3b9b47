using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MvcApplication2.Tests
{
    // Drives the started site as a browser does: cookies, forms and uploads. Starts the site when it is not up.
    public class Browser
    {
        /// <summary>
        /// Lazy runs StartSite at most once per process, and later instances reuse its result, even
        /// a false one.
        /// </summary>
        private static readonly Lazy<bool> site = new Lazy<bool>(StartSite);
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
        {
            BaseAddress = new Uri("http://127.0.0.1:8080"), Timeout = TimeSpan.FromMinutes(5)
        };

        public Browser()
        {
            Assert.True(site.Value);
        }

        public static string Unique(string prefix)
        {
            // This adds the first eight hex digits of a new GUID, e.g. Hats followed by 3f2a9c1b.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public static Browser Shopper(out string email)
        {
            var browser = new Browser();
            email = Unique("shopper") + "@shop.example";
            // The shopper signs up with password pw, then logs in through the same client, so its
            // cookies carry that shopper's session.
            browser.SignUp(email, "pw", "pw");
            browser.Post("/Home/check", "email=" + email + "&pass=pw");
            return browser;
        }

        public static Browser Admin()
        {
            var browser = new Browser();
            // Logging in with the administrator's credentials must land on a page offering to
            // delete a category.
            Assert.Contains("Delete a category", browser.Post("/Home/check", "email=admin@shop.example&pass=ADMIN_PASSWORD"));
            return browser;
        }

        public string SignUp(string email, string password, string confirmation, string picture = "face.jpg")
        {
            // This reads the anti-forgery token from the sign-up form's hidden field; its cookie
            // stays in this client. If nothing matches, the token is empty.
            var token = Regex.Match(Get("/Home/Signup"), "__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)").Groups[1].Value;
            return Post("/Home/AddInfo", "__RequestVerificationToken=" + token + "&fName=Ann&lName=Lee&Email=" + email
                + "&DOB=2000-01-01&Gender=F&Contact=123&Address=Street&Password=" + password + "&Confirm_Password=" + confirmation
                + "&Picture=/images/Profile.jpg", "file=" + picture);
        }

        public string Get(string url)
        {
            return Read(client.GetAsync(url).Result);
        }

        // fields as name=value&name=value; each file as inputName=fileName, an empty fileName for no file chosen.
        public string Post(string url, string fields, params string[] files)
        {
            var form = new MultipartFormDataContent();
            foreach (var field in fields.Split('&'))
            {
                // Only the first = splits, so a value may itself contain =. Values are not
                // URL-decoded, so none may contain &.
                var pair = field.Split(new[] { '=' }, 2);
                form.Add(new StringContent(pair[1]), pair[0]);
            }
            foreach (var file in files)
            {
                var pair = file.Split('=');
                // A chosen file's body is "picture " plus its name, which tests later read back
                // from the site. An empty name sends an empty part, as a form with no file chosen
                // does.
                var content = new ByteArrayContent(Encoding.ASCII.GetBytes(pair[1] == "" ? "" : "picture " + pair[1]));
                content.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("form-data; name=\"" + pair[0] + "\"; filename=\"" + pair[1] + "\"");
                form.Add(content);
            }
            return Read(client.PostAsync(url, form).Result);
        }

        private static string Read(HttpResponseMessage response)
        {
            var body = response.Content.ReadAsStringAsync().Result;
            // Tests that expect a failed request catch the assertion thrown here with
            // Assert.ThrowsAny.
            Assert.True(response.IsSuccessStatusCode, response.RequestMessage.RequestUri + " " + body);
            return body;
        }

        private static bool Answers()
        {
            try
            {
                return new HttpClient().GetAsync("http://127.0.0.1:8080/Home/About").Result.IsSuccessStatusCode;
            }
            catch (AggregateException)
            {
                // A refused connection surfaces as an AggregateException from Result, meaning the
                // site is not up yet.
                return false;
            }
        }

        private static bool StartSite()
        {
            if (!Answers())
            {
                // The start script lies four directories above the test output folder.
                var start = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../start"));
                // setsid and & run the script detached, in the background, with its output in
                // start.log, so bash and WaitForExit return at once.
                Process.Start("bash", "-c 'setsid " + start + " > " + start + ".log 2>&1 < /dev/null &'").WaitForExit();
            }
            // This polls every two seconds up to 600 times, about twenty minutes, then reports
            // whether the site answers.
            for (var i = 0; i < 600 && !Answers(); i++)
            {
                Thread.Sleep(2000);
            }
            return Answers();
        }
    }
}
