// Stands in for the vendor backend that the program's DeviceSession talks to: licence check,
// activation, update check, firmware requests and flashing, device registration and sign-in token
// sync. It listens on this machine and speaks DeviceSession's frames: [Int32 length][Int16 command]
// [payload], little-endian, strings as [Int16 length][one byte per char]. It refuses every licence
// check and activation, answers the update check and firmware requests from the files in its store
// folder (updates/<version>.pkg with notes in updates/<version>.rtf, firmware/<model>/<version>.bin),
// writes the device registrations it takes to registrations.txt there, gives each firmware image it
// is sent to flash its SHA-256 as the checksum, and cannot verify sign-in tokens. Started on its own
// (mono Stubs.exe, README's start command), it listens on the program's backend port, 47010.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Stubs.Backend
{
	public sealed class BackendServer : IDisposable
	{
		// The program's DeviceCommand codes, and the answers it reads.
		private const short CheckPassword = 1, DeviceConnected = 2, FlashFirmware = 3, CheckUpdate = 4, Activate = 5, RequestFirmware = 6, SyncToken = 8;
		private const int InvalidCredentials = 1, NotAuthorized = 10;

		private readonly string store;
		private readonly TcpListener listener;
		private readonly List<TcpClient> clients = new List<TcpClient>();

		public BackendServer(string store, int port)
		{
			this.store = Directory.CreateDirectory(store).FullName;
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public static void Main()
		{
			using (new BackendServer(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BackendStore"), 47010))
			{
				Thread.Sleep(Timeout.Infinite);
			}
		}

		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

		public void Dispose()
		{
			listener.Stop();
			lock (clients)
			{
				clients.ForEach(client => client.Close());
			}
		}

		private void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					lock (clients)
					{
						clients.Add(client);
					}
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			}
			catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
			{
				// Stopped.
			}
		}

		private void Serve(TcpClient client)
		{
			try
			{
				BinaryReader link = new BinaryReader(client.GetStream());
				while (true)
				{
					BinaryReader request = new BinaryReader(new MemoryStream(link.ReadBytes(link.ReadInt32())));
					MemoryStream answer = new MemoryStream();
					BinaryWriter reply = new BinaryWriter(answer);
					short command = request.ReadInt16();
					reply.Write(command);
					Answer(command, request, reply);
					byte[] frame = BitConverter.GetBytes((int)answer.Length).Concat(answer.ToArray()).ToArray();
					client.GetStream().Write(frame, 0, frame.Length);
				}
			}
			catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
			{
				client.Close();
			}
		}

		private void Answer(short command, BinaryReader request, BinaryWriter reply)
		{
			switch (command)
			{
			case CheckPassword:
			case Activate:
				reply.Write(InvalidCredentials);
				break;
			case CheckUpdate:
				FileInfo package = Newest(Path.Combine(store, "updates"), "*.pkg");
				string notes = package == null ? null : Path.ChangeExtension(package.FullName, ".rtf");
				WriteString(reply, package == null ? string.Empty : Path.GetFileNameWithoutExtension(package.Name));
				reply.Write(package == null ? 0 : (int)package.Length);
				WriteString(reply, File.Exists(notes) ? File.ReadAllText(notes) : string.Empty);
				break;
			case DeviceConnected:
				string model = ReadString(request), serial = ReadString(request), build = ReadString(request);
				File.AppendAllText(Path.Combine(store, "registrations.txt"), string.Join("\t", model, serial, build) + Environment.NewLine);
				WriteString(reply, serial);
				reply.Write(true);
				break;
			case RequestFirmware:
				string firmwareModel = ReadString(request);
				FileInfo firmware = Newest(Path.Combine(store, "firmware", firmwareModel), "*.bin");
				WriteString(reply, ReadString(request));
				WriteString(reply, firmware == null ? string.Empty : Path.GetFileNameWithoutExtension(firmware.Name));
				break;
			case FlashFirmware:
				ReadString(request);
				ReadString(request);
				ReadString(request);
				byte[] checksum;
				using (SHA256 sha = SHA256.Create())
				{
					checksum = sha.ComputeHash(request.ReadBytes(request.ReadInt32()));
				}
				reply.Write(true);
				reply.Write(checksum.Length);
				reply.Write(checksum);
				break;
			case SyncToken:
				reply.Write(Guid.Empty.ToByteArray());
				reply.Write(false);
				WriteString(reply, string.Empty);
				WriteString(reply, string.Empty);
				WriteString(reply, string.Empty);
				reply.Write(NotAuthorized);
				break;
			}
		}

		/// <summary>
		/// The file with the highest version for a name, or null when the folder holds none.
		/// </summary>
		private static FileInfo Newest(string folder, string pattern)
		{
			return !Directory.Exists(folder) ? null : new DirectoryInfo(folder).GetFiles(pattern)
				.Where(file => Version.TryParse(Path.GetFileNameWithoutExtension(file.Name), out _))
				.OrderByDescending(file => Version.Parse(Path.GetFileNameWithoutExtension(file.Name)))
				.FirstOrDefault();
		}

		private static string ReadString(BinaryReader reader)
		{
			return Encoding.GetEncoding(28591).GetString(reader.ReadBytes(reader.ReadInt16()));
		}

		private static void WriteString(BinaryWriter writer, string value)
		{
			writer.Write((short)value.Length);
			writer.Write(Encoding.GetEncoding(28591).GetBytes(value));
		}
	}
}
