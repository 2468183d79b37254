// A plain stand-in of the game's web servers: the song server, the version/download
// server and the licence server (which always refuses). It serves the files under
// SITE/HOST/PATH over HTTP/1.1 on 127.0.0.1 only, one request per connection.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class Servers
{
	public static TcpListener Start(string site, int port)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Thread thread = new Thread(() =>
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					ThreadPool.QueueUserWorkItem(_ => Handle(site, client));
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		});
		thread.IsBackground = true;
		thread.Start();
		return listener;
	}

	static void Handle(string site, TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			try
			{
				string[] lines = ReadHead(stream).Split("\r\n");
				string[] request = lines[0].Split(' ');
				string method = request[0], target = request.Length > 1 ? request[1] : "/", host = "";
				int length = 0;
				for (int i = 1; i < lines.Length; i++)
				{
					int colon = lines[i].IndexOf(':');
					if (colon < 0) continue;
					string name = lines[i].Substring(0, colon).Trim().ToLowerInvariant(), value = lines[i].Substring(colon + 1).Trim();
					if (name == "host") host = value;
					if (name == "content-length") length = int.Parse(value);
				}
				byte[] body = new byte[length];
				for (int read = 0, n; read < length && (n = stream.Read(body, read, length - read)) > 0; read += n) { }
				if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
				{
					Uri uri = new Uri(target);
					host = uri.Host;
					target = uri.AbsolutePath;
				}
				if (host.Contains(':')) host = host.Substring(0, host.IndexOf(':'));
				if (target.Contains('?')) target = target.Substring(0, target.IndexOf('?'));
				if (method == "POST") Reply(stream, 200, new byte[0]);
				else if (method != "GET") Reply(stream, 405, new byte[0]);
				else
				{
					string path = Uri.UnescapeDataString(target).TrimStart('/');
					string file = Path.Combine(site, host, path);
					bool escapes = host == "" || Array.Exists((host + "/" + path).Split('/', '\\'), s => s == "..");
					if (!escapes && File.Exists(file)) Reply(stream, 200, File.ReadAllBytes(file));
					else Reply(stream, 404, new byte[0]);
				}
			}
			catch (Exception) { }
		}
	}

	static string ReadHead(NetworkStream stream)
	{
		StringBuilder head = new StringBuilder();
		int b;
		while ((b = stream.ReadByte()) >= 0)
		{
			head.Append((char)b);
			if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n") break;
		}
		return head.ToString().TrimEnd();
	}

	static void Reply(NetworkStream stream, int status, byte[] body)
	{
		string reason = status == 200 ? "OK" : status == 404 ? "Not Found" : "Method Not Allowed";
		string head = "HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: application/octet-stream\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
		stream.Write(Encoding.ASCII.GetBytes(head));
		stream.Write(body);
	}

	public static void Main(string[] args)
	{
		Start(args[0], int.Parse(args[1]));
		Console.WriteLine("serving " + args[0] + " on 127.0.0.1:" + args[1]);
		Console.Out.Flush();
		Thread.Sleep(Timeout.Infinite);
	}
}
