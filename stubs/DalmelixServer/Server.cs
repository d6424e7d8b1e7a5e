// Stand-in for the game's own backend ("Dalmelix"), which is not in the repo: one small HTTP server
// answering, on this machine, what the game sends to its three outside hosts (STUB_HOSTS sends them here):
//   API gateway  POST /prod/userdevice, /prod/purchase/apple, /prod/purchase/google  (DalmelixAPI.CallLambda)
//   Lambda       POST /2015-03-31/functions/<LoadScore|SaveScore>/invocations       (DalmelixCloud.InvokeCloud)
//   S3           GET  /<path> from the files folder, e.g. /game-data.example/ref/GameLevelsConfig.csv
// Scores, social maps, user data and devices are kept in memory, so what one call saves the next loads.
// Purchase validation checks the Google receipt that the billing stand-in's store signs (see ValidatePurchase).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DalmelixServer
{
	/// <summary>One request as the server received it.</summary>
	public class ReceivedRequest
	{
		public string Method;
		public string Host;
		public string Path;
		public NameValueCollection Headers;
		public string Body;
	}

	public class Server
	{
		const string LAMBDA_PREFIX = "/2015-03-31/functions/";
		const string API_PREFIX = "/prod/";
		const string IDENTITY_HEADER = "X-Amz-Cognito-Identity-Id";

		readonly object gate = new object();
		readonly List<ReceivedRequest> requests = new List<ReceivedRequest>();
		readonly Dictionary<string, Dictionary<long, JObject>> scores = new Dictionary<string, Dictionary<long, JObject>>(); // game|user -> level -> score
		readonly Dictionary<string, JObject> socialMaps = new Dictionary<string, JObject>(); // game|social id
		readonly Dictionary<string, JObject> userData = new Dictionary<string, JObject>(); // game|user
		readonly Dictionary<string, JObject> devices = new Dictionary<string, JObject>(); // game|advertiser id
		readonly List<JObject> verifiedPurchases = new List<JObject>(); // validation requests that passed
		readonly HashSet<string> validatedOrders = new HashSet<string>();
		HttpListener listener;
		string filesFolder;

		public int Port { get; private set; }

		/// <summary>Every request received so far, oldest first (a copy).</summary>
		public List<ReceivedRequest> Requests
		{
			get { lock (gate) return new List<ReceivedRequest>(requests); }
		}

		/// <summary>Starts listening; port 0 takes a free port. Returns the bound port.</summary>
		public int Start(int port, string filesFolder)
		{
			this.filesFolder = string.IsNullOrEmpty(filesFolder) ? null : Path.GetFullPath(filesFolder);
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			// HttpListener matches the prefix against the Host header: the stand-ins that STUB_HOSTS redirects
			// send Host 127.0.0.1:<port>.
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Port = port;
			var running = listener;
			Task.Run(() => Loop(running));
			return port;
		}

		public void Stop()
		{
			if (listener != null)
			{
				listener.Close();
				listener = null;
			}
		}

		async Task Loop(HttpListener running)
		{
			while (running.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await running.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Handle(context);
				}
				catch (Exception e)
				{
					Console.WriteLine("DalmelixServer: " + e);
					Reply(context, 500, new JObject { ["message"] = e.Message }.ToString(Formatting.None));
				}
			}
		}

		void Handle(HttpListenerContext context)
		{
			var request = context.Request;
			string body;
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
			Console.WriteLine("DalmelixServer: " + request.HttpMethod + " " + path);
			lock (gate)
			{
				requests.Add(new ReceivedRequest { Method = request.HttpMethod, Host = request.Headers["Host"], Path = path, Headers = request.Headers, Body = body });
				if (request.HttpMethod == "POST" && path.StartsWith(LAMBDA_PREFIX) && path.EndsWith("/invocations"))
				{
					string function = path.Substring(LAMBDA_PREFIX.Length, path.Length - LAMBDA_PREFIX.Length - "/invocations".Length);
					Invoke(context, function, body, request.Headers[IDENTITY_HEADER]);
				}
				else if (request.HttpMethod == "POST" && path.StartsWith(API_PREFIX))
				{
					ApiGateway(context, path.Substring(API_PREFIX.Length), body);
				}
				else if (request.HttpMethod == "GET")
				{
					ServeFile(context, path);
				}
				else
				{
					Reply(context, 404, new JObject { ["message"] = "Not Found" }.ToString(Formatting.None));
				}
			}
		}

		// ---- Lambda ----

		void Invoke(HttpListenerContext context, string function, string body, string identity)
		{
			JObject input;
			if (!TryParse(body, out input))
			{
				Reply(context, 400, Error("InvalidRequestContentException", "Could not parse request body into json"), "InvalidRequestContentException");
				return;
			}
			string game = (string)input["GameId"] ?? string.Empty;
			if (function == "LoadScore")
			{
				Reply(context, 200, LoadScore(game, (string)input["UserId"], input).ToString(Formatting.None));
			}
			else if (function == "SaveScore")
			{
				// Writes go to the caller's own Cognito identity; without one, to the user id it names.
				string user = !string.IsNullOrEmpty(identity) ? identity : (string)input["UserId"];
				if (string.IsNullOrEmpty(user))
				{
					Reply(context, 200, new JObject { ["errorMessage"] = "SaveScore needs a user id", ["errorType"] = "Error" }.ToString(Formatting.None), null, "Unhandled");
					return;
				}
				Reply(context, 200, SaveScore(game, user, input).ToString(Formatting.None));
			}
			else
			{
				Reply(context, 404, Error("ResourceNotFoundException", "Function not found: " + function), "ResourceNotFoundException");
			}
		}

		JObject LoadScore(string game, string me, JObject input)
		{
			var response = new JObject();
			var scoreList = new JArray();
			var usersAdded = new HashSet<string>();
			if (!string.IsNullOrEmpty(me))
			{
				AddScores(scoreList, usersAdded, game, me);
				JObject mine;
				if (userData.TryGetValue(Key(game, me), out mine))
				{
					response["MyUserData"] = mine.DeepClone();
				}
			}
			var socialIds = input["SocialIds"] as JArray;
			if (socialIds != null)
			{
				var maps = new JArray();
				foreach (var socialId in socialIds)
				{
					JObject map;
					if (socialMaps.TryGetValue(Key(game, (string)socialId), out map))
					{
						maps.Add(map.DeepClone());
						AddScores(scoreList, usersAdded, game, (string)map["UserId"]);
					}
				}
				response["SocialMaps"] = maps;
			}
			if (!string.IsNullOrEmpty(me) || socialIds != null)
			{
				response["Scores"] = scoreList;
			}
			var crossIds = input["CrossPromoIds"] as JArray;
			if (crossIds != null)
			{
				// A social id mapped in another game leads to that game's data of the same player.
				var crossData = new JArray();
				foreach (var crossId in crossIds)
				{
					string otherGame = (string)crossId["GameId"] ?? string.Empty;
					JObject map, data;
					if (socialMaps.TryGetValue(Key(otherGame, (string)crossId["SocialId"]), out map)
						&& userData.TryGetValue(Key(otherGame, (string)map["UserId"]), out data))
					{
						crossData.Add(data.DeepClone());
					}
				}
				response["CrossUserData"] = crossData;
			}
			return response;
		}

		void AddScores(JArray list, HashSet<string> usersAdded, string game, string user)
		{
			Dictionary<long, JObject> levels;
			if (usersAdded.Add(user) && scores.TryGetValue(Key(game, user), out levels))
			{
				foreach (var score in levels.Values)
				{
					list.Add(score.DeepClone());
				}
			}
		}

		JObject SaveScore(string game, string user, JObject input)
		{
			var response = new JObject();
			var now = DateTime.UtcNow;
			var scoreList = input["Scores"] as JArray;
			if (scoreList != null)
			{
				Dictionary<long, JObject> levels;
				if (!scores.TryGetValue(Key(game, user), out levels))
				{
					scores[Key(game, user)] = levels = new Dictionary<long, JObject>();
				}
				// The best score of a level stays; the answer holds the stored score of each level sent.
				var saved = new JArray();
				foreach (var score in scoreList)
				{
					long level = (long)score["LevelId"];
					long value = (long)score["ScoreValue"];
					JObject stored;
					if (!levels.TryGetValue(level, out stored) || (long)stored["ScoreValue"] < value)
					{
						levels[level] = stored = new JObject { ["LevelId"] = level, ["UserId"] = user, ["ScoreValue"] = value, ["DateUpdated"] = now };
					}
					saved.Add(stored.DeepClone());
				}
				response["Scores"] = saved;
			}
			var mapList = input["SocialMaps"] as JArray;
			if (mapList != null)
			{
				// A caller can map social ids to itself only.
				var saved = new JArray();
				foreach (JObject sent in mapList)
				{
					var map = (JObject)sent.DeepClone();
					map["UserId"] = user;
					map["DateUpdated"] = now;
					socialMaps[Key(game, (string)map["SocialId"])] = map;
					saved.Add(map.DeepClone());
				}
				response["SocialMaps"] = saved;
			}
			var myData = input["MyData"] as JObject;
			if (myData != null)
			{
				var data = (JObject)myData.DeepClone();
				data["GameId"] = game;
				data["UserId"] = user;
				data["DateUpdated"] = now;
				userData[Key(game, user)] = data;
				response["MyDataSaved"] = true;
			}
			return response;
		}

		// ---- API gateway ----

		void ApiGateway(HttpListenerContext context, string route, string body)
		{
			JObject input;
			if (!TryParse(body, out input))
			{
				Reply(context, 400, new JObject { ["message"] = "Could not parse request body" }.ToString(Formatting.None));
				return;
			}
			if (route == "userdevice")
			{
				Reply(context, 200, UserDevice(input).ToString(Formatting.None));
			}
			else if (route == "purchase/apple" || route == "purchase/google")
			{
				// A refusal is Status 1 with its reason (an HTTP error would read as "server unreachable", which the game lets pass).
				Reply(context, 200, ValidatePurchase(route, input).ToString(Formatting.None));
			}
			else
			{
				Reply(context, 404, new JObject { ["message"] = "Not Found" }.ToString(Formatting.None));
			}
		}

		// Checks the store's receipt as a validation server does: the purchase data parses, its signature is the one
		// the billing stand-in's store gives it (base64 SHA-256 of the data), it names the requested product and its
		// order has not been validated before. No Apple receipt is made by any stand-in, so none verifies.
		JObject ValidatePurchase(string route, JObject input)
		{
			string purchaseData = (string)input["purchaseData"] ?? string.Empty;
			JObject data;
			string error = null;
			if (route != "purchase/google")
				error = "Apple receipts can't be verified here";
			else if (!TryParse(purchaseData, out data))
				error = "Purchase data could not be parsed";
			else if ((string)input["signature"] != Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(purchaseData))))
				error = "Signature does not match the purchase data";
			else if ((string)data["productId"] != (string)input["productId"])
				error = "Product does not match the purchase";
			else if (!validatedOrders.Add((string)data["orderId"] ?? string.Empty))
				error = "Order was already validated";
			if (error != null)
			{
				return new JObject { ["Status"] = 1, ["ErrorMessage"] = error };
			}
			verifiedPurchases.Add(input);
			return new JObject { ["Status"] = 0 };
		}

		// The verified purchases' amounts, summed for the player or the device that the request names.
		double TierValue(string game, JObject input)
		{
			double sum = 0;
			foreach (var purchase in verifiedPurchases)
			{
				if ((string)purchase["gameId"] == game && (Matches(purchase["advId"], input["AdvId"]) || Matches(purchase["dalmelixUserId"], input["UserId"])))
					sum += (double)purchase["amount"];
			}
			return sum;
		}

		static bool Matches(JToken a, JToken b)
		{
			return !string.IsNullOrEmpty((string)a) && (string)a == (string)b;
		}

		JObject UserDevice(JObject input)
		{
			string game = (string)input["GameId"] ?? string.Empty;
			string advId = (string)input["AdvId"];
			if (string.IsNullOrEmpty(advId))
			{
				return new JObject { ["Status"] = 1, ["ErrorMessage"] = "AdvId is required" };
			}
			JObject device;
			devices.TryGetValue(Key(game, advId), out device);
			var toSave = input["ToSaveDevice"] as JObject;
			if (toSave != null)
			{
				// The game sends only the fields that changed: they are merged into the stored record.
				if (device == null)
				{
					devices[Key(game, advId)] = device = new JObject();
				}
				foreach (var field in toSave.Properties())
				{
					if (field.Value.Type != JTokenType.Null)
					{
						device[field.Name] = field.Value.DeepClone();
					}
				}
				device["AdvId"] = advId;
				device["GameId"] = game;
			}
			var response = new JObject { ["Status"] = 0 };
			if (device != null && ((bool?)input["OpGetDevice"] == true || toSave != null))
			{
				response["MyDevice"] = device.DeepClone();
			}
			if ((bool?)input["OpGetPurchase"] == true)
			{
				response["MyPurchase"] = new JObject { ["TierValue"] = TierValue(game, input), ["BestTime"] = 0, ["BestDay"] = 0 };
			}
			if ((bool?)input["OpGetGameConfig"] == true)
			{
				// The game's remote config is <files folder>/<GameId>/<ConfigColName>.json, when there is one.
				string file = FileUnder(Path.Combine(game, ((string)input["ConfigColName"] ?? "Config") + ".json"));
				JObject config;
				if (file != null && File.Exists(file) && TryParse(File.ReadAllText(file), out config))
				{
					response["GameConfig"] = config;
				}
			}
			return response;
		}

		// ---- S3 ----

		void ServeFile(HttpListenerContext context, string path)
		{
			string file = FileUnder(path.TrimStart('/'));
			if (file == null || !File.Exists(file))
			{
				Reply(context, 404, Encoding.UTF8.GetBytes("<Error><Code>NoSuchKey</Code></Error>"), "application/xml", null, null);
				return;
			}
			Reply(context, 200, File.ReadAllBytes(file), "application/octet-stream", null, null);
		}

		/// <summary>The full path of a file inside the files folder, or null (no folder, or outside it).</summary>
		string FileUnder(string relative)
		{
			if (filesFolder == null)
			{
				return null;
			}
			string full = Path.GetFullPath(Path.Combine(filesFolder, relative));
			return full.StartsWith(filesFolder + Path.DirectorySeparatorChar) ? full : null;
		}

		// ---- helpers ----

		static string Key(string a, string b)
		{
			return a + "|" + b;
		}

		static bool TryParse(string json, out JObject result)
		{
			try
			{
				result = JObject.Parse(json);
				return true;
			}
			catch (JsonException)
			{
				result = null;
				return false;
			}
		}

		static string Error(string type, string message)
		{
			return new JObject { ["Type"] = "User", ["__type"] = type, ["message"] = message }.ToString(Formatting.None);
		}

		static void Reply(HttpListenerContext context, int status, string body, string errorType = null, string functionError = null)
		{
			Reply(context, status, Encoding.UTF8.GetBytes(body), "application/json", errorType, functionError);
		}

		static void Reply(HttpListenerContext context, int status, byte[] body, string contentType, string errorType, string functionError)
		{
			var response = context.Response;
			response.StatusCode = status;
			response.ContentType = contentType;
			if (errorType != null)
			{
				response.Headers["x-amzn-ErrorType"] = errorType;
			}
			if (functionError != null)
			{
				response.Headers["X-Amz-Function-Error"] = functionError;
			}
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}
	}
}
