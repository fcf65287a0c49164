// Stands in for the company's MSDS/TDS search web service, which can't be had here: a small working
// replacement on 127.0.0.1 that answers every request of the app's SearchService from a catalogue file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SearchServer
{
    public class Entry
    {
        public string Country, Language, Brand, Category, CategoryCode, SearchConfig, ProductName, FileName, DocumentType;
    }

    public class Catalogue
    {
        public List<JObject> languages = new List<JObject>();
        public List<Entry> msds = new List<Entry>();
        public List<Entry> tds = new List<Entry>();
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 5080;
            string cataloguePath = Path.Combine(AppContext.BaseDirectory, "catalogue.json");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--catalogue") cataloguePath = args[i + 1];
            }
            var catalogue = JsonConvert.DeserializeObject<Catalogue>(File.ReadAllText(cataloguePath));
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"MSDS/TDS search service listening on http://127.0.0.1:{port}/");
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Answer(catalogue, context);
                }
                catch (Exception ex)
                {
                    Send(context.Response, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
                }
            }
        }

        private static void Answer(Catalogue catalogue, HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            string[] parts = context.Request.Url.AbsolutePath.Trim('/').Split('/', 3);
            if (parts.Length == 1 && parts[0] == "languages")
            {
                SendJson(context.Response, JsonConvert.SerializeObject(JsonConvert.SerializeObject(catalogue.languages)));
                return;
            }
            var entries = parts[0] == "msds" ? catalogue.msds : parts[0] == "tds" ? catalogue.tds : null;
            if (entries == null || parts.Length < 2)
            {
                Send(context.Response, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                return;
            }
            Func<Entry, bool> ofCountry = e => e.Country == query["country"];
            Func<Entry, bool> ofLanguage = e => ofCountry(e) && e.Language == query["language"];
            Func<Entry, bool> ofBrand = e => ofLanguage(e) && e.Brand == query["brand"];
            switch (parts[1])
            {
                case "countries":
                    SendJson(context.Response, JsonConvert.SerializeObject(entries.Select(e => e.Country).Distinct()));
                    break;
                case "languages":
                    SendJson(context.Response, JsonConvert.SerializeObject(entries.Where(ofCountry).Select(e => e.Language).Distinct()));
                    break;
                case "brands":
                    SendJson(context.Response, JsonConvert.SerializeObject(entries.Where(ofLanguage).Select(e => e.Brand).Distinct()));
                    break;
                case "categories":
                    var categories = entries.Where(ofBrand).Select(e => new { Name = e.Category, Value = e.CategoryCode }).Distinct();
                    SendJson(context.Response, JsonConvert.SerializeObject(JsonConvert.SerializeObject(categories)));
                    break;
                case "searchconfig":
                    Send(context.Response, 200, "text/plain", Encoding.UTF8.GetBytes(entries.Where(ofCountry).Select(e => e.SearchConfig).FirstOrDefault() ?? ""));
                    break;
                case "datasheets":
                    string text = query["searchText"] ?? "";
                    var sheets = entries.Where(e => ofBrand(e) && e.CategoryCode == query["category"] && e.SearchConfig == query["searchConfig"]
                            && e.ProductName.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                        .Select(e => new
                        {
                            e.FileName,
                            DownloadFile = Uri.EscapeDataString(e.FileName),
                            SheetInformation = new { e.ProductName, SearchConfigData = e.SearchConfig, e.Category, e.DocumentType, e.Brand }
                        }).ToList();
                    SendJson(context.Response, JsonConvert.SerializeObject(JsonConvert.SerializeObject(new { TotalResults = sheets.Count, DataSheets = sheets })));
                    break;
                case "files":
                    var entry = entries.FirstOrDefault(e => parts.Length == 3 && e.FileName == Uri.UnescapeDataString(parts[2]));
                    if (entry == null)
                        Send(context.Response, 404, "text/plain", Encoding.UTF8.GetBytes("No such datasheet"));
                    else
                        Send(context.Response, 200, "application/pdf", Pdf(entry.ProductName + " - " + entry.DocumentType));
                    break;
                default:
                    Send(context.Response, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                    break;
            }
        }

        private static void SendJson(HttpListenerResponse response, string json)
        {
            Send(response, 200, "application/json", Encoding.UTF8.GetBytes(json));
        }

        private static void Send(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        // a one-page PDF whose only text is the title
        private static byte[] Pdf(string title)
        {
            string text = "BT /F1 18 Tf 72 720 Td (" + title.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj ET";
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (int offset in offsets) pdf.Append($"{offset:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
