// Stand-in for SQL Server, for trying and testing this project only: a small TDS 7.4 server on a
// loopback port that runs the SQL it is sent on SQLite (in memory, with a database attached as
// dbo) and answers with the real rows, row counts and errors. Usage: SqlServerStandIn SCHEMA PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace Lanlavio.Stubs
{
    public static class SqlServerStandIn
    {
        // Latin1_General_CI_AS, code page 1252: VarChar parameters come in that code page.
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly Encoding VarChar = Encoding.GetEncoding(1252);
        private static readonly SqliteConnection Db = new SqliteConnection("Data Source=:memory:");

        public static void Main(string[] args)
        {
            Db.Open();
            new SqliteCommand("ATTACH DATABASE ':memory:' AS dbo", Db).ExecuteNonQuery();
            new SqliteCommand(ToSqlite(File.ReadAllText(args[0])), Db).ExecuteNonQuery();
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
            listener.Start();
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        // Only the T-SQL that differs in SQLite: the IDENTITY column and SCOPE_IDENTITY().
        private static string ToSqlite(string sql)
        {
            return sql.Replace("INT IDENTITY PRIMARY KEY", "INTEGER PRIMARY KEY AUTOINCREMENT")
                .Replace("SCOPE_IDENTITY()", "last_insert_rowid()");
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    int type;
                    byte[] message;
                    while ((message = Receive(stream, out type)) != null)
                    {
                        var reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                        // Only PRELOGIN, LOGIN7, SQL batch and RPC messages get tokens here; any
                        // other message type, such as an attention, is answered with an empty
                        // message, whereas SQL Server answers an attention with a DONE that
                        // acknowledges it.
                        if (type == 0x12)
                        {
                            // PRELOGIN: VERSION 16.0, ENCRYPTION 2 (not supported).
                            reply.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2 });
                        }
                        else if (type == 0x10)
                        {
                            // LOGIN7, any user: ENVCHANGE collation, LOGINACK for TDS 7.4, DONE.
                            reply.Write(new byte[] { 0xE3, 8, 0, 7, 5 });
                            reply.Write(Collation);
                            reply.Write(new byte[] { 0, 0xAD, 24, 0, 1, 0x74, 0, 0, 4 });
                            WriteName(reply, "StandIn");
                            reply.Write(new byte[] { 16, 0, 0, 0 });
                            WriteDone(reply, 0, 0);
                        }
                        else if (type == 1)
                        {
                            // SQL batch: ALL_HEADERS, then the text.
                            int start = BitConverter.ToInt32(message, 0);
                            Run(reply, Encoding.Unicode.GetString(message, start, message.Length - start), new List<KeyValuePair<string, object>>());
                        }
                        else if (type == 3)
                        {
                            // RPC sp_executesql: ALL_HEADERS, ProcID, flags, then statement, declarations, values.
                            var parameters = ReadParameters(message, BitConverter.ToInt32(message, 0) + 6);
                            // Every RPC request is run as sp_executesql: the procedure ID is
                            // skipped unread, the first parameter is the statement, the second
                            // (the declarations) is dropped, and the rest are bound by name; SQL
                            // Server runs whichever procedure the request names.
                            Run(reply, (string)parameters[0].Value, parameters.GetRange(2, parameters.Count - 2));
                        }
                        Send(stream, ((MemoryStream)reply.BaseStream).ToArray());
                    }
                }
                catch (IOException)
                {
                    // The client went away; only its connection ends.
                }
            }
        }

        private static List<KeyValuePair<string, object>> ReadParameters(byte[] message, int at)
        {
            var parameters = new List<KeyValuePair<string, object>>();
            while (at < message.Length)
            {
                string name = Encoding.Unicode.GetString(message, at + 1, message[at] * 2);
                at += message[at] * 2 + 2;
                byte type = message[at++];
                object value = null;
                if (type == 0x26)
                {
                    // Only INTN (0x26) and VARCHAR/NVARCHAR parameters are parsed; any other type
                    // goes through the string branch, whereas SQL Server accepts every TDS
                    // parameter type.
                    if (message[at + 1] == 4)
                        value = BitConverter.ToInt32(message, at + 2);
                    at += 2 + message[at + 1];
                }
                else
                {
                    // NVARCHAR 0xE7 or VARCHAR 0xA7: max length, collation, length, bytes.
                    int length = BitConverter.ToUInt16(message, at + 7);
                    if (length != 0xFFFF)
                        value = (type == 0xE7 ? Encoding.Unicode : VarChar).GetString(message, at + 9, length);
                    at += 9 + (length == 0xFFFF ? 0 : length);
                }
                parameters.Add(new KeyValuePair<string, object>(name, value));
            }
            return parameters;
        }

        private static void Run(BinaryWriter reply, string sql, List<KeyValuePair<string, object>> parameters)
        {
            // Every client shares this one SQLite connection under one lock, so session state such
            // as temporary tables and last_insert_rowid() is shared across connections, unlike SQL
            // Server, which keeps a separate session for each connection.
            lock (Db)
            {
                try
                {
                    using (var command = new SqliteCommand(ToSqlite(sql), Db))
                    {
                        foreach (var parameter in parameters)
                            command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
                        using (var reader = command.ExecuteReader())
                        {
                            do
                            {
                                if (reader.FieldCount > 0)
                                    WriteResult(reply, reader);
                            } while (reader.NextResult());
                            WriteDone(reply, 0x10, Math.Max(reader.RecordsAffected, 0));
                        }
                    }
                }
                catch (SqliteException e)
                {
                    // ERROR token (number 50000, class 16), then DONE with the error bit.
                    reply.Write((byte)0xAA);
                    reply.Write((short)(14 + 2 * e.Message.Length));
                    reply.Write(new byte[] { 0x50, 0xC3, 0, 0, 1, 16 });
                    reply.Write((short)e.Message.Length);
                    reply.Write(e.Message.ToCharArray());
                    reply.Write(new byte[] { 0, 0, 0, 0, 0, 0 });
                    WriteDone(reply, 2, 0);
                }
            }
        }

        // COLMETADATA, a ROW per row and DONE; integer columns go as BIGINT, the rest as NVARCHAR.
        private static void WriteResult(BinaryWriter reply, SqliteDataReader reader)
        {
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            var isInteger = new bool[reader.FieldCount];
            reply.Write((byte)0x81);
            reply.Write((short)reader.FieldCount);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                isInteger[i] = rows.Exists(row => row[i] is long);
                reply.Write(0);
                reply.Write((short)1);
                reply.Write(isInteger[i] ? new byte[] { 0x26, 8 } : new byte[] { 0xE7, 0x40, 0x1F });
                if (!isInteger[i])
                    reply.Write(Collation);
                WriteName(reply, reader.GetName(i));
            }
            foreach (var row in rows)
            {
                reply.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    if (row[i] is DBNull)
                        reply.Write(isInteger[i] ? new byte[] { 0 } : new byte[] { 0xFF, 0xFF });
                    else if (isInteger[i])
                    {
                        reply.Write((byte)8);
                        reply.Write((long)row[i]);
                    }
                    else
                    {
                        string text = Convert.ToString(row[i]);
                        reply.Write((short)(text.Length * 2));
                        reply.Write(text.ToCharArray());
                    }
                }
            }
            WriteDone(reply, 0x11, rows.Count);
        }

        private static void WriteName(BinaryWriter reply, string name)
        {
            reply.Write((byte)name.Length);
            reply.Write(name.ToCharArray());
        }

        private static void WriteDone(BinaryWriter reply, short status, long rowCount)
        {
            reply.Write((byte)0xFD);
            reply.Write(status);
            reply.Write((short)0);
            reply.Write(rowCount);
        }

        // A message is the bodies of its packets up to the one with the end-of-message bit.
        private static byte[] Receive(Stream stream, out int type)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = 0;
            do
            {
                if (!Fill(stream, header))
                    return null;
                var body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!Fill(stream, body))
                    return null;
                message.Write(body, 0, body.Length);
                type = header[0];
            } while ((header[1] & 1) == 0);
            return message.ToArray();
        }

        private static bool Fill(Stream stream, byte[] buffer)
        {
            for (int read = 0, count; read < buffer.Length; read += count)
                if ((count = stream.Read(buffer, read, buffer.Length - read)) == 0)
                    return false;
            return true;
        }

        private static void Send(Stream stream, byte[] data)
        {
            for (int at = 0; ; at += 4088)
            {
                int length = Math.Min(4088, data.Length - at);
                bool last = at + length == data.Length;
                var packet = new byte[length + 8];
                packet[0] = 4;
                packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                Array.Copy(data, at, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                if (last)
                    return;
            }
        }
    }
}
