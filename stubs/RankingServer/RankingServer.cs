/*
 * Stand-in for the game's ranking web server (a game's server is not rebuilt): a plain HTTP server
 * on 127.0.0.1 only that speaks the client's protocol as WebApiManagerCore writes it. A form POST
 * carries ivkey, query (Base64 of Rijndael with 256-bit blocks, CBC, PKCS7, key = the client's key,
 * IV = ivkey) and resultparam (field names); the answer is the Base64 of the same cipher over
 * {"Status": ..., "arrObject": [...]}. It keeps the TRankings rows in memory and carries out the two
 * statements the client sends (the upsert keyed on userKey, and SELECT * ... ORDER BY ... LIMIT n);
 * anything else answers Status "fail". Any other request (a GET) answers 200 with a Date header,
 * standing in for the web servers the game reads the time from. The game reaches it through
 * http_proxy=http://127.0.0.1:PORT, so no URL in the game changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;

public sealed class RankingServer : IDisposable
{
    /// <summary>The key the game's client is built with.</summary>
    public const string ClientKey = "REPLACE_WITH_32_CHARACTER_KEY___";

    static readonly Regex Insert = new Regex(@"^\s*INSERT\s+INTO\s+`?TRankings`?\s*\(([^)]*)\)\s*VALUES\s*\((.*)\)\s*ON\s+DUPLICATE\s+KEY\s+UPDATE\s+(.*?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    static readonly Regex Select = new Regex(@"^\s*SELECT\s+\*\s+FROM\s+`?TRankings`?\s+ORDER\s+BY\s+`?(\w+)`?\s+(ASC|DESC)\s+LIMIT\s+(\d+)\s*$", RegexOptions.IgnoreCase);

    readonly TcpListener listener;
    readonly string key;
    readonly List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();

    public int Port { get; }

    public RankingServer(int port = 0, string key = ClientKey)
    {
        this.key = key;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static int Main(string[] args)
    {
        int port = 8080;
        string key = ClientKey;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (args[i] == "--key") key = args[++i];
            else { Console.Error.WriteLine("usage: RankingServer.exe [--port N] [--key KEY]"); return 2; }
        }
        using (var server = new RankingServer(port, key))
        {
            Console.WriteLine("ranking server on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
        return 0;
    }

    public void Dispose() { listener.Stop(); }

    void Serve()
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Handle(client));
        }
    }

    void Handle(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            try
            {
                var reader = new StreamReader(stream, Encoding.UTF8);
                var method = (reader.ReadLine() ?? "").Split(' ')[0];
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (var line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
                string body = string.Empty;
                if (method == "POST")
                {
                    if (headers.TryGetValue("Expect", out var expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                        Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                    var buffer = new char[int.Parse(headers.TryGetValue("Content-Length", out var length) ? length : "0")];
                    for (int read = 0; read < buffer.Length;) read += reader.Read(buffer, read, buffer.Length - read);
                    var form = new string(buffer).Split('&').Select(p => p.Split('=')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p.Length > 1 ? p[1].Replace('+', ' ') : ""));
                    body = Answer(form.TryGetValue("ivkey", out var iv) ? iv : "", form.TryGetValue("query", out var q) ? q : "", form.TryGetValue("resultparam", out var r) ? r : "");
                }
                var bytes = Encoding.UTF8.GetBytes(body);
                Write(stream, "HTTP/1.1 200 OK\r\nDate: " + DateTime.UtcNow.ToString("r") + "\r\nContent-Type: text/plain\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e) when (e is IOException || e is FormatException) { }
        }
    }

    static void Write(Stream stream, string text)
    {
        var bytes = Encoding.ASCII.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
    }

    string Answer(string iv, string query, string resultParam)
    {
        string sql;
        try { sql = Cipher(iv, false, Convert.FromBase64String(query)); }
        catch (Exception e) when (e is CryptographicException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("query refused: not readable");
            return string.Empty;
        }
        var answer = new Dictionary<string, object> { ["Status"] = "fail" };
        lock (rows)
        {
            Match m;
            if ((m = Insert.Match(sql)).Success)
            {
                Upsert(m.Groups[1].Value.Split(',').Select(c => c.Trim(' ', '`')).ToList(), Values(m.Groups[2].Value), Values(m.Groups[3].Value));
                answer["Status"] = "ok";
            }
            else if ((m = Select.Match(sql)).Success)
            {
                var fields = resultParam.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                var order = m.Groups[1].Value;
                var sorted = m.Groups[2].Value.Equals("DESC", StringComparison.OrdinalIgnoreCase)
                    ? rows.OrderByDescending(r => r.TryGetValue(order, out var v) ? v : null, Comparer<object>.Create(Compare))
                    : rows.OrderBy(r => r.TryGetValue(order, out var v) ? v : null, Comparer<object>.Create(Compare));
                answer["arrObject"] = sorted.Take(int.Parse(m.Groups[3].Value))
                    .Select(r => r.Where(p => fields.Length == 0 || fields.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value)).ToList();
                answer["Status"] = "ok";
            }
        }
        Console.WriteLine("query: " + sql + " -> " + answer["Status"]);
        return Cipher(iv, true, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer)));
    }

    static int Compare(object a, object b)
    {
        if (a is long x && b is long y) return x.CompareTo(y);
        return string.CompareOrdinal(a?.ToString(), b?.ToString());
    }

    /// <summary>Inserts the row, or where its userKey is taken, applies the UPDATE assignments.</summary>
    void Upsert(List<string> columns, List<string> values, List<string> assignments)
    {
        var row = new Dictionary<string, object>();
        for (int i = 0; i < columns.Count && i < values.Count; i++) row[columns[i]] = Value(values[i]);
        var existing = rows.FirstOrDefault(r => Equals(r["userKey"], row["userKey"]));
        if (existing == null)
        {
            row["id"] = (long)rows.Count + 1;
            rows.Add(row);
            return;
        }
        foreach (var a in assignments)
        {
            int eq = a.IndexOf('=');
            existing[a.Substring(0, eq).Trim('`')] = Value(a.Substring(eq + 1));
        }
    }

    static object Value(string token)
    {
        if (token.Equals("NOW()", StringComparison.OrdinalIgnoreCase)) return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        if (token.StartsWith("\u0001")) return token.Substring(1);
        return long.TryParse(token, out var n) ? (object)n : token;
    }

    /// <summary>Splits a comma list at the top level, dropping blanks; a quoted string (backslash
    /// escapes) loses its quotes and is marked with \u0001 so that Value keeps it a string.</summary>
    static List<string> Values(string list)
    {
        var values = new List<string>();
        var current = new StringBuilder();
        char quote = '\0';
        int depth = 0;
        for (int i = 0; i < list.Length; i++)
        {
            char c = list[i];
            if (quote != '\0')
            {
                if (c == '\\' && i + 1 < list.Length) current.Append(list[++i]);
                else if (c == quote) quote = '\0';
                else current.Append(c);
            }
            else if (c == '"' || c == '\'') { quote = c; current.Append('\u0001'); }
            else if (c == ',' && depth == 0) { values.Add(current.ToString()); current.Clear(); }
            else if (!char.IsWhiteSpace(c))
            {
                if (c == '(') depth++;
                if (c == ')') depth--;
                current.Append(c);
            }
        }
        values.Add(current.ToString());
        return values;
    }

    string Cipher(string iv, bool encrypt, byte[] data)
    {
        using (var rijndael = new RijndaelManaged { Padding = PaddingMode.PKCS7, Mode = CipherMode.CBC, KeySize = 256, BlockSize = 256 })
        using (var transform = encrypt ? rijndael.CreateEncryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv)) : rijndael.CreateDecryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv)))
        {
            var result = transform.TransformFinalBlock(data, 0, data.Length);
            return encrypt ? Convert.ToBase64String(result) : Encoding.UTF8.GetString(result);
        }
    }
}
