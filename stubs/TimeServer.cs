// Stand-in for the game's time server: a small HTTP server on 127.0.0.1 that answers the game
// world's time in whole Unix seconds, the wall clock when the start began moved on by game time.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

public static class TimeServer
{
    static TcpListener listener;
    static long begin;

    /// <summary>Begins the world's clock now, listening once a program; gives the server's address.</summary>
    public static string Start()
    {
        begin = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        if (listener == null)
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(Serve);
        }
        return string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)listener.LocalEndpoint).Port);
    }

    static async Task Serve()
    {
        while (true)
        {
            TcpClient client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => Answer(client));
        }
    }

    static void Answer(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            StringBuilder request = new StringBuilder();
            byte[] buffer = new byte[1024];
            while (!request.ToString().Contains("\r\n\r\n"))
            {
                int read = stream.Read(buffer, 0, buffer.Length);
                if (read == 0)
                    return;
                request.Append(Encoding.ASCII.GetString(buffer, 0, read));
            }
            string body = (begin + (long)Time.time).ToString();
            byte[] reply = Encoding.ASCII.GetBytes(string.Format(
                "HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: {0}\r\nConnection: close\r\n\r\n{1}", body.Length, body));
            stream.Write(reply, 0, reply.Length);
        }
    }
}
