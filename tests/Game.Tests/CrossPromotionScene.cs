using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

/// <summary>A web server on 127.0.0.1 that answers the files it holds and 404 for the rest.</summary>
public sealed class TestServer : IDisposable
{
	public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
	public readonly string Url;
	readonly HttpListener listener = new HttpListener();

	public TestServer()
	{
		Url = FreeUrl();
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	/// <summary>The address of a port where nothing listens.</summary>
	public static string FreeUrl()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return "http://127.0.0.1:" + port + "/";
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			// Doubled slashes count as one, as common servers take them.
			string path = context.Request.Url.AbsolutePath.Replace("//", "/");
			byte[] body;
			lock (Files)
				if (!Files.TryGetValue(path, out body))
				{
					context.Response.StatusCode = 404;
					body = System.Text.Encoding.UTF8.GetBytes("<html>Not Found</html>");
				}
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	public void Dispose() => listener.Close();
}

public static class CrossPromotionScene
{
	/// <summary>The game started with a player, then the start's paywall screen: its cross promotion and banner
	/// (their addresses are Scenes.CrossPromotionUrl and Scenes.MoreGamesUrl).</summary>
	public static (crosspromotion screen, CrossPromotion banner) Paywall()
	{
		var main = Scenes.FirstScene();
		main.SaveData.playerList.Add(new Player("Ann"));
		main.SaveData.ActivePlayerIndex = 0;
		Host.Frame();
		SceneManager.LoadScene("paywall");
		return (Object.FindObjectOfType<crosspromotion>(), Object.FindObjectOfType<CrossPromotion>());
	}

	/// <summary>Runs frames until <paramref name="done"/> holds, giving downloads up to 10 s.</summary>
	public static void RunUntil(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < 10)
		{
			Host.Frame();
			Thread.Sleep(1);
		}
	}

	/// <summary>The start of a PNG file of the given size (what Texture2D.LoadImage reads).</summary>
	public static byte[] Png(int width, int height)
	{
		var data = new byte[24];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(data, 0);
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(width)).CopyTo(data, 16);
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(height)).CopyTo(data, 20);
		return data;
	}
}
