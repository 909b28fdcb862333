// Stand-in for Microsoft SQL Server, which this machine lacks and no registry serves.
// A console program that listens on 127.0.0.1 and speaks just enough TDS 7.4 for
// System.Data.SqlClient: PRELOGIN without encryption, LOGIN7 against one login, SQL batches and
// sp_executesql calls with NVARCHAR and DATETIME parameters, answered with NVARCHAR result sets,
// DONE and ERROR tokens.
// Usage: mono SqlServerStandIn.exe <port> <root folder> <login> <password>
// Each <Database>.xml in the root folder is one database, read as a DataSet; master is the default.
// It runs the queries DiagnosticsCollector sends: SELECT @@version, SELECT [TOP n] * FROM <table>
// [WHERE <column> > @param], and the xp_regread lookup of the install path (the root folder).
// Like SQL Server it writes its error log to <root>/Log/ERRORLOG.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>
    /// Thrown to answer a request with a SQL Server error.
    /// </summary>
    class SqlError : Exception
    {
        public int Number { get; }

        public SqlError(int number, string message) : base(message)
        {
            Number = number;
        }
    }

    class Program
    {
        const string ServerName = "SqlServerStandIn";
        const string Version = "SqlServerStandIn 1.0 - stand-in for Microsoft SQL Server (TDS 7.4)";
        const int PacketSize = 4096;
        // Latin1_General_CI_AS: LCID 1033 with the case-insensitive, accent-sensitive flags, sort id 52.
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        /// <summary>
        /// Only these two statement shapes and the xp_regread lookup are recognised; other text is
        /// refused with error 40000, where SQL Server would run it.
        /// </summary>
        static readonly Regex SelectVersion = new Regex(@"^\s*SELECT\s+@@version(?:\s+as\s+(\w+))?\s*;?\s*$", RegexOptions.IgnoreCase);
        static readonly Regex SelectTable = new Regex(@"^\s*SELECT\s+(?:TOP\s+(\d+)\s+)?\*\s+FROM\s+([\w\[\]\.]+)(?:\s+WHERE\s+([\w\[\]\.]+)\s*>\s*(@\w+))?\s*;?\s*$", RegexOptions.IgnoreCase);

        static string root;
        static string login;
        static string password;
        static readonly object logLock = new object();

        static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("Usage: SqlServerStandIn.exe <port> <root folder> <login> <password>");
                return 1;
            }
            root = Path.GetFullPath(args[1]);
            login = args[2];
            password = args[3];
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Log("Server", string.Format("{0} is listening on 127.0.0.1:{1}.", Version, args[0]));
            Console.WriteLine("listening");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Adds a line to &lt;root&gt;/Log/ERRORLOG.
        /// </summary>
        static void Log(string source, string message)
        {
            lock (logLock)
            {
                Directory.CreateDirectory(Path.Combine(root, "Log"));
                File.AppendAllText(Path.Combine(root, "Log", "ERRORLOG"), string.Format("{0:yyyy-MM-dd HH:mm:ss.ff} {1,-11} {2}\n", DateTime.Now, source, message));
            }
        }

        static void Serve(TcpClient client)
        {
            string database = null;
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte type;
                    byte[] payload;
                    while (ReadMessage(stream, out type, out payload))
                    {
                        MemoryStream reply = new MemoryStream();
                        BinaryWriter writer = new BinaryWriter(reply, Encoding.Unicode);
                        switch (type)
                        {
                            case 0x12:
                                WritePreLogin(writer);
                                break;
                            case 0x10:
                                database = Login(payload, writer);
                                break;
                            case 0x01:
                            case 0x03:
                                if (database == null)
                                {
                                    return;
                                }
                                try
                                {
                                    Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                                    string text = type == 0x01 ? ReadBatch(payload) : ReadRpc(payload, parameters);
                                    Execute(text, database, parameters, writer);
                                }
                                catch (SqlError error)
                                {
                                    WriteError(writer, error.Number, error.Message);
                                    WriteDone(writer, 0x0002, 0, 0);
                                }
                                break;
                            case 0x06:
                                WriteDone(writer, 0x0020, 0, 0);
                                break;
                            default:
                                WriteError(writer, 40000, string.Format("The SQL Server stand-in does not support TDS packets of type {0}.", type));
                                WriteDone(writer, 0x0002, 0, 0);
                                break;
                        }
                        SendMessage(stream, reply.ToArray());
                        if (type == 0x10 && database == null)
                        {
                            return;
                        }
                    }
                }
                catch (IOException)
                {
                    // The client went away.
                }
            }
        }

        #region Packets

        /// <summary>
        /// Reads one message, which may span several packets; false at the end of the stream.
        /// </summary>
        static bool ReadMessage(Stream stream, out byte type, out byte[] payload)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            payload = null;
            while (true)
            {
                if (!ReadExactly(stream, header))
                {
                    return false;
                }
                type = header[0];
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadExactly(stream, body))
                {
                    return false;
                }
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0)
                {
                    payload = message.ToArray();
                    return true;
                }
            }
        }

        static bool ReadExactly(Stream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int count = stream.Read(buffer, read, buffer.Length - read);
                if (count == 0)
                {
                    return false;
                }
                read += count;
            }
            return true;
        }

        /// <summary>
        /// Sends a tabular result message, split into packets of the negotiated size.
        /// </summary>
        static void SendMessage(Stream stream, byte[] data)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int count = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + count == data.Length;
                byte[] packet = new byte[count + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[6] = packetId++;
                Buffer.BlockCopy(data, offset, packet, 8, count);
                stream.Write(packet, 0, packet.Length);
                offset += count;
            }
            while (offset < data.Length);
        }

        #endregion

        #region Login

        static void WritePreLogin(BinaryWriter writer)
        {
            // VERSION (6 bytes), ENCRYPTION (1 byte: not supported), INSTOPT, THREADID, MARS.
            byte[][] options = { new byte[] { 1, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                writer.Write((byte)i);
                WriteBigEndian(writer, (ushort)offset);
                WriteBigEndian(writer, (ushort)options[i].Length);
                offset += options[i].Length;
            }
            writer.Write((byte)0xFF);
            foreach (byte[] option in options)
            {
                writer.Write(option);
            }
        }

        /// <summary>
        /// Checks a LOGIN7 request; returns the database, or null when the login is refused.
        /// </summary>
        static string Login(byte[] payload, BinaryWriter writer)
        {
            string user = ReadLoginString(payload, 40);
            string database = ReadLoginString(payload, 68);
            // The password is sent with each byte's nibbles swapped and XOR-ed with 0xA5.
            byte[] secret = ReadLoginBytes(payload, 44);
            for (int i = 0; i < secret.Length; i++)
            {
                int b = secret[i] ^ 0xA5;
                secret[i] = (byte)(((b & 0x0F) << 4) | (b >> 4));
            }
            database = string.IsNullOrEmpty(database) ? "master" : database;
            if (user != login || Encoding.Unicode.GetString(secret) != password)
            {
                string message = string.Format("Login failed for user '{0}'.", user);
                Log("Logon", message + " Reason: Password did not match that for the login provided. [CLIENT: 127.0.0.1]");
                WriteError(writer, 18456, message);
                WriteDone(writer, 0x0002, 0, 0);
                return null;
            }
            if (LoadDatabase(database) == null)
            {
                Log("Logon", string.Format("Login failed for user '{0}'. Reason: Failed to open the explicitly specified database '{1}'. [CLIENT: 127.0.0.1]", user, database));
                WriteError(writer, 4060, string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", database));
                WriteDone(writer, 0x0002, 0, 0);
                return null;
            }
            Log("Logon", string.Format("Login succeeded for user '{0}'. Connection made using SQL Server authentication. [CLIENT: 127.0.0.1]", user));

            WriteEnvChange(writer, 1, BVarChar(database), BVarChar("master"));
            WriteEnvChange(writer, 7, new byte[] { 5 }.Concat(Collation).ToArray(), new byte[] { 0 });
            // The packet size is fixed at 4096 whatever size the client asked for in LOGIN7,
            // whereas SQL Server adopts the size the client requests.
            WriteEnvChange(writer, 4, BVarChar(PacketSize.ToString()), BVarChar(PacketSize.ToString()));
            byte[] name = BVarChar(ServerName);
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + name.Length + 4));
            writer.Write((byte)1);
            writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            writer.Write(name);
            writer.Write(new byte[] { 1, 0, 0, 0 });
            WriteDone(writer, 0, 0, 0);
            return database;
        }

        static byte[] ReadLoginBytes(byte[] payload, int position)
        {
            int offset = BitConverter.ToUInt16(payload, position);
            int length = BitConverter.ToUInt16(payload, position + 2) * 2;
            byte[] bytes = new byte[length];
            Buffer.BlockCopy(payload, offset, bytes, 0, length);
            return bytes;
        }

        static string ReadLoginString(byte[] payload, int position)
        {
            return Encoding.Unicode.GetString(ReadLoginBytes(payload, position));
        }

        #endregion

        #region Requests

        static string ReadBatch(byte[] payload)
        {
            int headers = BitConverter.ToInt32(payload, 0);
            return Encoding.Unicode.GetString(payload, headers, payload.Length - headers);
        }

        /// <summary>
        /// Reads an sp_executesql call: returns its statement and fills the parameters it passes.
        /// </summary>
        static string ReadRpc(byte[] payload, Dictionary<string, string> parameters)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(payload));
            reader.ReadBytes(reader.ReadInt32() - 4);
            ushort nameLength = reader.ReadUInt16();
            string procedure = nameLength == 0xFFFF ? (reader.ReadUInt16() == 10 ? "sp_executesql" : "?") : Encoding.Unicode.GetString(reader.ReadBytes(nameLength * 2));
            // Every procedure except sp_executesql is refused with 2812, while SQL Server runs any
            // stored procedure that exists.
            if (!procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                throw new SqlError(2812, string.Format("The SQL Server stand-in does not support the procedure '{0}'.", procedure));
            }
            reader.ReadUInt16();
            List<string> values = new List<string>();
            List<string> names = new List<string>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                names.Add(Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2)));
                reader.ReadByte();
                byte type = reader.ReadByte();
                if (type == 0x6F)
                {
                    // DATETIMN: days since 1900-01-01 and three-hundredths of a second since midnight.
                    reader.ReadByte();
                    values.Add(reader.ReadByte() == 0 ? null : new DateTime(1900, 1, 1).AddDays(reader.ReadInt32()).AddMilliseconds(reader.ReadUInt32() * 10 / 3.0).ToString("s", CultureInfo.InvariantCulture));
                    continue;
                }
                // Only NVARCHAR, NCHAR and DATETIME parameters are decoded; SQL Server accepts
                // every parameter type.
                if (type != 0xE7 && type != 0xEF)
                {
                    throw new SqlError(40000, string.Format("The SQL Server stand-in does not support parameters of TDS type 0x{0:X2}.", type));
                }
                reader.ReadUInt16();
                reader.ReadBytes(Collation.Length);
                ushort length = reader.ReadUInt16();
                values.Add(length == 0xFFFF ? null : Encoding.Unicode.GetString(reader.ReadBytes(length)));
            }
            for (int i = 2; i < values.Count; i++)
            {
                parameters[names[i]] = values[i];
            }
            return values[0];
        }

        static void Execute(string text, string database, Dictionary<string, string> parameters, BinaryWriter writer)
        {
            Match match = SelectVersion.Match(text);
            if (match.Success)
            {
                WriteResult(writer, new[] { match.Groups[1].Value }, new List<object[]> { new object[] { Version } });
                return;
            }
            // Any text that names xp_regread and 'SQLPath' gets the root folder back whatever key
            // it asks for; unlike SQL Server's xp_regread, no registry is read.
            if (text.IndexOf("xp_regread", StringComparison.OrdinalIgnoreCase) >= 0 && text.IndexOf("'SQLPath'", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                WriteResult(writer, new[] { string.Empty }, new List<object[]> { new object[] { root } });
                return;
            }
            match = SelectTable.Match(text);
            if (!match.Success)
            {
                throw new SqlError(40000, "The SQL Server stand-in does not support this statement: " + text.Trim());
            }
            string[] tableName = SplitName(match.Groups[2].Value);
            DataSet dataSet = LoadDatabase(tableName.Length == 3 ? tableName[0] : database);
            DataTable table = dataSet == null ? null : dataSet.Tables[tableName[tableName.Length - 1]];
            if (table == null)
            {
                throw new SqlError(208, string.Format("Invalid object name '{0}'.", match.Groups[2].Value));
            }
            IEnumerable<DataRow> rows = table.Rows.Cast<DataRow>();
            if (match.Groups[3].Success)
            {
                string column = SplitName(match.Groups[3].Value).Last();
                if (!table.Columns.Contains(column))
                {
                    throw new SqlError(207, string.Format("Invalid column name '{0}'.", column));
                }
                string value;
                if (!parameters.TryGetValue(match.Groups[4].Value, out value))
                {
                    throw new SqlError(137, string.Format("Must declare the scalar variable \"{0}\".", match.Groups[4].Value));
                }
                // SQL Server compares by the column's type and collation, which is
                // case-insensitive here. This stub compares the stored text as dates when both
                // sides parse, and otherwise ordinally, so letter case matters.
                rows = rows.Where(row => IsGreater(row[column] as string, value));
            }
            if (match.Groups[1].Success)
            {
                rows = rows.Take(int.Parse(match.Groups[1].Value));
            }
            WriteResult(writer, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray(), rows.Select(row => row.ItemArray).ToList());
        }

        /// <summary>
        /// Compares as dates when both sides read as dates, else as text.
        /// </summary>
        static bool IsGreater(string left, string right)
        {
            DateTime leftDate, rightDate;
            if (left == null || right == null)
            {
                return false;
            }
            if (DateTime.TryParse(left, CultureInfo.InvariantCulture, DateTimeStyles.None, out leftDate) && DateTime.TryParse(right, CultureInfo.InvariantCulture, DateTimeStyles.None, out rightDate))
            {
                return leftDate > rightDate;
            }
            return string.CompareOrdinal(left, right) > 0;
        }

        static string[] SplitName(string name)
        {
            return name.Split('.').Select(part => part.Trim('[', ']')).ToArray();
        }

        /// <summary>
        /// Reads &lt;root&gt;/&lt;name&gt;.xml; master exists without a file. Null for an unknown database.
        /// </summary>
        static DataSet LoadDatabase(string name)
        {
            // The XML file is read again on every login and query, and master is an empty database
            // when it has no file, unlike SQL Server's system tables.
            string path = Path.Combine(root, name + ".xml");
            DataSet dataSet = new DataSet(name);
            if (File.Exists(path))
            {
                dataSet.ReadXml(path);
                return dataSet;
            }
            return name.Equals("master", StringComparison.OrdinalIgnoreCase) ? dataSet : null;
        }

        #endregion

        #region Tokens

        static void WriteResult(BinaryWriter writer, string[] columns, List<object[]> rows)
        {
            writer.Write((byte)0x81);
            writer.Write((ushort)columns.Length);
            foreach (string column in columns)
            {
                writer.Write(0u);
                writer.Write((ushort)0x0001);
                // Every column is described as NVARCHAR(4000), and every value is sent as
                // invariant-culture text whatever its DataColumn type; SQL Server sends each
                // column's own type.
                writer.Write((byte)0xE7);
                writer.Write((ushort)8000);
                writer.Write(Collation);
                writer.Write(BVarChar(column));
            }
            foreach (object[] row in rows)
            {
                writer.Write((byte)0xD1);
                foreach (object value in row)
                {
                    if (value == null || value == DBNull.Value)
                    {
                        writer.Write((ushort)0xFFFF);
                    }
                    else
                    {
                        byte[] bytes = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                        writer.Write((ushort)bytes.Length);
                        writer.Write(bytes);
                    }
                }
            }
            WriteDone(writer, 0x0010, 0xC1, rows.Count);
        }

        static void WriteError(BinaryWriter writer, int number, string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            byte[] server = BVarChar(ServerName);
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + 1 + 4));
            writer.Write(number);
            writer.Write((byte)1);
            writer.Write((byte)(number == 18456 || number == 4060 ? 14 : 16));
            writer.Write((ushort)message.Length);
            writer.Write(text);
            writer.Write(server);
            writer.Write((byte)0);
            writer.Write(1);
        }

        static void WriteDone(BinaryWriter writer, ushort status, ushort command, long count)
        {
            writer.Write((byte)0xFD);
            writer.Write(status);
            writer.Write(command);
            writer.Write(count);
        }

        static void WriteEnvChange(BinaryWriter writer, byte type, byte[] newValue, byte[] oldValue)
        {
            writer.Write((byte)0xE3);
            writer.Write((ushort)(1 + newValue.Length + oldValue.Length));
            writer.Write(type);
            writer.Write(newValue);
            writer.Write(oldValue);
        }

        /// <summary>
        /// A UCS-2 string behind a one-byte length in characters (B_VARCHAR).
        /// </summary>
        static byte[] BVarChar(string text)
        {
            return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
        }

        static void WriteBigEndian(BinaryWriter writer, ushort value)
        {
            writer.Write((byte)(value >> 8));
            writer.Write((byte)value);
        }

        #endregion
    }
}
