// Stand-in for the update server, not part of the program. The real server is not reachable
// here; this small HTTP server listens on 127.0.0.1 and answers a GET of
// /tools/96muconfversion.txt, whatever host the request names, with the version file it was
// given (text such as "v:4.6"), read anew for each request. The program reaches it through
// Mono's http_proxy setting: http_proxy=http://127.0.0.1:PORT/
//
// mono UpdateServer.exe PORT VERSIONFILE
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace UpdateServer
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: UpdateServer.exe PORT VERSIONFILE");
                return 2;
            }
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("update server on 127.0.0.1:" + args[0] + " serving " + args[1]);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // The request line names the whole address when it comes through a proxy.
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    string status = "404 Not Found", body = "";
                    if (request[0] == "GET" && request.Length > 1 && request[1].EndsWith("/tools/96muconfversion.txt") && File.Exists(args[1]))
                    {
                        status = "200 OK";
                        body = File.ReadAllText(args[1]);
                    }
                    byte[] content = Encoding.ASCII.GetBytes(body);
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: "
                        + content.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(content, 0, content.Length);
                }
            }
        }
    }
}
