// Stand-in for the save server: a small HTTP server on this machine (HttpListener) speaking SaveManager's
// protocol. GET /register?user=U answers U's password (made on U's first call), POST /upload?user=U&password=P
// keeps the body as U's save, GET /time answers the UTC time (ISO-8601). Passwords and saves are files in a folder.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Listens at url (such as http://127.0.0.1:8765) until Stop, answering one request at a time.
/// </summary>
public class SaveServer
{
	readonly HttpListener listener = new HttpListener();
	readonly string folder;

	/// <summary>
	/// Test only: the time that /time answers instead of the machine's.
	/// </summary>
	public DateTime? clock;

	public SaveServer(string url, string folder)
	{
		this.folder = folder;
		Directory.CreateDirectory(folder);
		listener.Prefixes.Add(url.TrimEnd('/') + "/");
		listener.Start();
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			Answer(context);
		}
	}

	void Answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		string user = request.QueryString["user"] ?? "";
		int status = 200;
		string body = "";
		switch (request.Url.AbsolutePath)
		{
			case "/time":
				body = (clock ?? DateTime.UtcNow).ToString("o");
				break;
			case "/register":
				if (user.Length == 0)
				{
					status = 400;
					break;
				}
				if (!File.Exists(PathOf(user, ".password")))
					File.WriteAllText(PathOf(user, ".password"), Guid.NewGuid().ToString("N"));
				body = File.ReadAllText(PathOf(user, ".password"));
				break;
			case "/upload":
				if (request.HttpMethod != "POST" || !File.Exists(PathOf(user, ".password"))
					|| File.ReadAllText(PathOf(user, ".password")) != request.QueryString["password"])
				{
					status = 403;
					break;
				}
				// Written beside, then renamed: a reader sees the old save or the new one whole.
				using (FileStream file = File.Create(PathOf(user, ".upload")))
					request.InputStream.CopyTo(file);
				File.Move(PathOf(user, ".upload"), PathOf(user, ".save"), true);
				break;
			default:
				status = 404;
				break;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	/// <summary>
	/// The user's file; the escaped name holds no path separator.
	/// </summary>
	string PathOf(string user, string extension)
	{
		return Path.Combine(folder, Uri.EscapeDataString(user) + extension);
	}

	/// <summary>
	/// The save last uploaded for the user, or null.
	/// </summary>
	public string GetSave(string user)
	{
		return File.Exists(PathOf(user, ".save")) ? File.ReadAllText(PathOf(user, ".save")) : null;
	}

	public void Stop()
	{
		listener.Close();
	}
}
