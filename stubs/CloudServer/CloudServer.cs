// Stand-in for the game's cloud backup server (UserID.php, CloudData.php) that UICloud posts to:
// a small HTTPS program on 127.0.0.1 keeping its data in memory. The game reaches it through
// the https_proxy setting: the proxy's CONNECT, then TLS with a certificate for the server's name,
// made at start and written to cloudserver.pem, which the game trusts through SSL_CERT_FILE.
//   dotnet run --project stubs/CloudServer -- <port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class CloudServer : IDisposable
{
    // the access code that the game's scene gives UICloud
    public const string ACCESSPASS = "accesspass";

    // the server's name in UICloud's address, and its certificate, one for the process
    const string HOST = "cloud.example";
    public static readonly string certfile = Path.GetFullPath("cloudserver.pem");
    static readonly X509Certificate2 certificate = Certificate();

    readonly TcpListener listener;
    readonly Dictionary<string, string[]> users = new Dictionary<string, string[]>();                        // address -> name, pass
    readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>(); // GAMETABLE -> address -> data

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        new CloudServer(port);
        Console.WriteLine("cloud stand-in on 127.0.0.1:" + port + ", its certificate in " + certfile);
        Thread.Sleep(Timeout.Infinite);
    }

    public CloudServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(Accept);
    }

    static X509Certificate2 Certificate()
    {
        using RSA key = RSA.Create(2048);
        var request = new CertificateRequest("CN=" + HOST, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName(HOST);
        request.CertificateExtensions.Add(names.Build());
        X509Certificate2 cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        File.WriteAllText(certfile, cert.ExportCertificatePem());
        return cert;
    }

    async Task Accept()
    {
        try
        {
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(client));
            }
        }
        catch (ObjectDisposedException) { }
        catch (SocketException) { }
    }

    // one request a tunnel: the proxy's CONNECT, TLS, then the request line, the headers, the form body; the answer closes it
    void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream plain = client.GetStream())
        {
            var reader = new StreamReader(plain, Encoding.ASCII);
            if (!(reader.ReadLine() ?? "").StartsWith("CONNECT ")) return;
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            plain.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
            using var stream = new SslStream(plain);
            stream.AuthenticateAsServer(certificate);
            reader = new StreamReader(stream, Encoding.UTF8);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            int length = 0;
            for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
            }
            char[] body = new char[length];
            for (int read = 0; read < length;) read += Math.Max(1, reader.Read(body, read, length - read));
            var form = new string(body).Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
                .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
            string path = request.Length > 1 ? request[1] : "";
            string answer;
            lock (users) answer = Answer(path.Contains("UserID.php") ? "UserID" : path.Contains("CloudData.php") ? "CloudData" : "", form);
            Console.WriteLine(path + " " + form.GetValueOrDefault("MODE") + " " + form.GetValueOrDefault("MEMO") + " -> " + (answer != null && answer.EndsWith("<DOWNLOAD>") ? "<DOWNLOAD>" : answer));
            byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
            byte[] head = Encoding.ASCII.GetBytes((answer == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK")
                + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head);
            stream.Write(bytes);
        }
    }

    // the words UICloud reads: NEWRESIST, RESISTED, RERESISTED, UPDATED, the data behind <DOWNLOAD>, ERROR01-05
    string Answer(string page, Dictionary<string, string> form)
    {
        string get(string key) => form.TryGetValue(key, out string v) ? v : "";
        if (page == "") return null;
        if (get("ACCESSPASS") != ACCESSPASS) return "ERROR01";
        string address = get("ADDRESS"), pass = get("PASS");
        if (address == "" || pass == "") return "ERROR02";
        users.TryGetValue(address, out string[] user);

        if (page == "UserID")
        {
            if (get("MODE") != "RESIST") return "ERROR02";
            if (user == null)
            {
                users[address] = new[] { get("NAME"), pass };
                return "NEWRESIST";
            }
            if (user[1] != pass) return "ERROR03";
            if (user[0] == get("NAME")) return "RESISTED";
            user[0] = get("NAME");
            return "RERESISTED";
        }

        if (user == null) return "ERROR04";
        if (user[1] != pass) return "ERROR03";
        if (!tables.TryGetValue(get("GAMETABLE"), out Dictionary<string, string> table)) tables[get("GAMETABLE")] = table = new Dictionary<string, string>();
        switch (get("MODE"))
        {
            case "UPLOAD":
            case "REPORT":
                bool updated = table.ContainsKey(address);
                table[address] = get("PLAYDATA");
                return updated ? "UPDATED" : "NEWRESIST";
            case "DOWNLOAD":
            case "GETDATA":
                return table.TryGetValue(address, out string data) ? data + "<DOWNLOAD>" : "ERROR05";
            default:
                return "ERROR02";
        }
    }

    public void Dispose()
    {
        listener.Stop();
    }
}
