// Stand-in for the licence (activation) server that Activator asks. It always refuses: a check
// answers not activated, an activation answers failed, a change of type answers an error. The
// game reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:PORT), so the game's own
// addresses stay as written. Usage: LicenceServer [PORT] [PARENT_PID]; with a parent process id
// it stops when that process has ended.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class LicenceServer {

    public static void Main(string[] args) {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8931;
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        if (args.Length > 1) {
            Process parent = Process.GetProcessById(int.Parse(args[1]));
            new Thread(() => { parent.WaitForExit(); Environment.Exit(0); }) { IsBackground = true }.Start();
        }
        Console.WriteLine("Licence server stand-in listening on 127.0.0.1:" + port);
        while (true) {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => {
                try {
                    Answer(client);
                } catch (IOException) {
                    // the client went away before its answer
                }
            }) { IsBackground = true }.Start();
        }
    }

    /// <summary>The refusal for the asked script, or 404 for anything else.</summary>
    public static string Refusal(string target) {
        if (target.Contains("/check.php")) {
            return "{\"activated\": false}";
        }
        if (target.Contains("/activate.php")) {
            return "{\"success\": false}";
        }
        if (target.Contains("/changeType.php")) {
            return "{\"error\": \"not activated\"}";
        }
        return null;
    }

    private static void Answer(TcpClient client) {
        using (client)
        using (NetworkStream stream = client.GetStream()) {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine() ?? string.Empty;
            string header;
            while (!string.IsNullOrEmpty(header = reader.ReadLine())) {
            }
            string[] parts = requestLine.Split(' ');
            string body = parts.Length > 1 ? Refusal(parts[1]) : null;
            string status = body == null ? "404 Not Found" : "200 OK";
            byte[] content = Encoding.UTF8.GetBytes(body ?? "not found");
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/json\r\nContent-Length: "
                + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
            Console.WriteLine(requestLine + " -> " + status);
        }
    }
}
