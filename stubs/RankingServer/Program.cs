// Stand-in for the game's friend-ranking server: keeps friend lists and scores per Facebook id in
// memory and answers the four requests RankingSocket sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

class Program
{
	class User
	{
		public HashSet<long> friends = new HashSet<long>();
		public bool hasScore;
		public int score;
	}

	static readonly object _lock = new object();
	static readonly Dictionary<long, User> _users = new Dictionary<long, User>();

	static int Main(string[] args)
	{
		string address = args.Length > 0 ? args[0] : "127.0.0.1:9050";
		int colon = address.LastIndexOf(':');
		if (colon < 0)
		{
			Console.Error.WriteLine("usage: RankingServer host:port");
			return 2;
		}
		TcpListener listener = new TcpListener(IPAddress.Parse(address.Substring(0, colon)), int.Parse(address.Substring(colon + 1)));
		listener.Start();
		Console.WriteLine("listening on " + listener.LocalEndpoint);

		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			Thread thread = new Thread(() => Serve(client));
			thread.IsBackground = true;
			thread.Start();
		}
	}

	static User GetUser(long id)
	{
		User user;
		if (!_users.TryGetValue(id, out user))
		{
			user = new User();
			_users[id] = user;
		}
		return user;
	}

	static void Serve(TcpClient client)
	{
		string peer = client.Client.RemoteEndPoint.ToString();
		Log(peer, "connected");
		try
		{
			using (client)
			{
				NetworkStream stream = client.GetStream();
				byte[] header = new byte[RankingProtocol.RANKING_HEADER_SIZE];
				while (ReadFully(stream, header, header.Length))
				{
					int length = BitConverter.ToUInt16(header, 0);
					RankingProtocol.Command command = (RankingProtocol.Command)BitConverter.ToUInt16(header, 2);
					if (length < RankingProtocol.RANKING_HEADER_SIZE)
					{
						Log(peer, "bad length " + length + ", closing");
						return;
					}
					byte[] body = new byte[length - RankingProtocol.RANKING_HEADER_SIZE];
					if (!ReadFully(stream, body, body.Length))
						break;

					byte[] reply = Handle(peer, command, body);
					if (reply != null)
						stream.Write(reply, 0, reply.Length);
				}
			}
			Log(peer, "disconnected");
		}
		catch (Exception e)
		{
			Log(peer, "closed: " + e.GetType().Name + ": " + e.Message);
		}
	}

	static bool ReadFully(Stream stream, byte[] buffer, int count)
	{
		int got = 0;
		while (got < count)
		{
			int n = stream.Read(buffer, got, count - got);
			if (n <= 0)
				return false;
			got += n;
		}
		return true;
	}

	// Reads a fixed-width field written by RankingProtocol.WriteString; the text ends at the first zero byte.
	static string ReadString(BinaryReader br, int width)
	{
		byte[] field = br.ReadBytes(width);
		if (field.Length < width)
			throw new EndOfStreamException();
		int len = Array.IndexOf(field, (byte)0);
		if (len < 0)
			len = width;
		return System.Text.Encoding.UTF8.GetString(field, 0, len);
	}

	static byte[] Handle(string peer, RankingProtocol.Command command, byte[] body)
	{
		BinaryReader br = new BinaryReader(new MemoryStream(body));
		MemoryStream outStream = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(outStream);
		RankingProtocol.Command answer;

		switch (command)
		{
			case RankingProtocol.Command.FRS_CS_CONNECT:
			{
				string udid = ReadString(br, 56);
				string device = ReadString(br, 20);
				string version = ReadString(br, 10);
				string tag = ReadString(br, 32);
				Log(peer, string.Format("CONNECT udid={0} device={1} version={2} tag={3}", udid, device, version, tag));
				bw.Write((sbyte)1);
				answer = RankingProtocol.Command.FRS_SC_CONNECT;
				break;
			}
			case RankingProtocol.Command.FRS_CS_FRIEND_LIST:
			{
				long me = RankingProtocol.ReadLong(br);
				List<long> ids;
				lock (_lock)
				{
					ids = new List<long>(GetUser(me).friends);
				}
				ids.Sort();
				// The reply length must fit the ushort length field.
				int max = (ushort.MaxValue - RankingProtocol.RANKING_HEADER_SIZE - 3) / 8;
				if (ids.Count > max)
					ids.RemoveRange(max, ids.Count - max);
				Log(peer, string.Format("FRIEND_LIST me={0} -> {1} friends", me, ids.Count));
				bw.Write((sbyte)1);
				RankingProtocol.WriteShort(bw, (short)ids.Count);
				foreach (long id in ids)
					RankingProtocol.WriteLong(bw, id);
				answer = RankingProtocol.Command.FRS_SC_FRIEND_LIST;
				break;
			}
			case RankingProtocol.Command.FRS_CS_UPDATE_FRIEND_INFO:
			{
				long me = RankingProtocol.ReadLong(br);
				int count = br.ReadByte();
				int added = 0, removed = 0;
				List<KeyValuePair<byte, long>> entries = new List<KeyValuePair<byte, long>>();
				for (int i = 0; i < count; i++)
				{
					byte mode = br.ReadByte();
					entries.Add(new KeyValuePair<byte, long>(mode, RankingProtocol.ReadLong(br)));
				}
				lock (_lock)
				{
					User user = GetUser(me);
					foreach (KeyValuePair<byte, long> entry in entries)
					{
						if (entry.Key == 0)
						{
							if (user.friends.Add(entry.Value))
								added++;
						}
						else if (entry.Key == 1)
						{
							if (user.friends.Remove(entry.Value))
								removed++;
						}
					}
				}
				Log(peer, string.Format("UPDATE_FRIEND_INFO me={0} entries={1} added={2} removed={3}", me, count, added, removed));
				bw.Write((sbyte)1);
				answer = RankingProtocol.Command.FRS_SC_UPDATE_FRIEND_INFO;
				break;
			}
			case RankingProtocol.Command.FRS_CS_RANK_FACEBOOK:
			{
				long me = RankingProtocol.ReadLong(br);
				int score = RankingProtocol.ReadInt(br);
				RankingProtocol.ReadInt(br);
				RankingProtocol.ReadInt(br);
				RankingProtocol.ReadInt(br);

				List<KeyValuePair<long, int>> board = new List<KeyValuePair<long, int>>();
				lock (_lock)
				{
					User user = GetUser(me);
					user.score = score;
					user.hasScore = true;
					board.Add(new KeyValuePair<long, int>(me, score));
					foreach (long id in user.friends)
					{
						User friend;
						if (id != me && _users.TryGetValue(id, out friend) && friend.hasScore)
							board.Add(new KeyValuePair<long, int>(id, friend.score));
					}
				}
				// Best score first; ties keep a stable order by id and share the same rank.
				board.Sort((a, b) => a.Value != b.Value ? b.Value.CompareTo(a.Value) : a.Key.CompareTo(b.Key));
				int max = (ushort.MaxValue - RankingProtocol.RANKING_HEADER_SIZE - 23) / 14;
				int myRank = 0;
				short[] ranks = new short[board.Count];
				for (int i = 0; i < board.Count; i++)
				{
					ranks[i] = (short)(i > 0 && board[i].Value == board[i - 1].Value ? ranks[i - 1] : i + 1);
					if (board[i].Key == me)
						myRank = ranks[i];
				}
				int count = Math.Min(board.Count, max);

				bw.Write((sbyte)1);
				RankingProtocol.WriteInt(bw, myRank);
				RankingProtocol.WriteInt(bw, score);
				RankingProtocol.WriteShort(bw, (short)count);
				for (int i = 0; i < count; i++)
				{
					RankingProtocol.WriteShort(bw, ranks[i]);
					RankingProtocol.WriteLong(bw, board[i].Key);
					RankingProtocol.WriteInt(bw, board[i].Value);
				}
				RankingProtocol.WriteInt(bw, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
				RankingProtocol.WriteInt(bw, myRank);
				RankingProtocol.WriteInt(bw, score);
				Log(peer, string.Format("RANK_FACEBOOK me={0} score={1} -> rank {2} of {3}", me, score, myRank, board.Count));
				answer = RankingProtocol.Command.FRS_SC_RANK_FACEBOOK;
				break;
			}
			default:
				Log(peer, string.Format("unknown command {0}, skipped {1} bytes", (int)command, body.Length));
				return null;
		}

		byte[] payload = outStream.ToArray();
		MemoryStream packet = new MemoryStream();
		BinaryWriter pw = new BinaryWriter(packet);
		RankingProtocol.WriteShort(pw, (short)(payload.Length + RankingProtocol.RANKING_HEADER_SIZE));
		RankingProtocol.WriteShort(pw, (short)answer);
		pw.Write(payload);
		return packet.ToArray();
	}

	static void Log(string peer, string text)
	{
		Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + peer + " " + text);
	}
}
