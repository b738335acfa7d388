// Stand-in for SQL Server (see Program.cs): one client connection, spoken to in TDS 7.4.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Serves one client connection: Run reads each whole message, hands it by type to the
    /// pre-login, login, batch or RPC handler, and Flush sends what they wrote to the output buffer
    /// as reply packets. Rows and Count write statement results that end in the DONE token Batch or
    /// Rpc set before passing this session to the Engine.
    /// </summary>
    public class TdsSession
    {
        private const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        private static readonly DateTime BaseDate = new DateTime(1900, 1, 1);
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly Stream stream;
        private readonly Engine engine;
        private readonly MemoryStream output = new MemoryStream();
        private readonly BinaryWriter w;
        private byte doneToken;

        public TdsSession(Stream stream, Engine engine)
        {
            this.stream = stream;
            this.engine = engine;
            w = new BinaryWriter(output);
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(out type)) != null)
                {
                    if (type == 0x12) PreLogin();
                    else if (type == 0x10) LoginAck();
                    else if (type == 0x01) Batch(message);
                    else if (type == 0x03) Rpc(message);
                    else if (type == 0x06) WriteDone(Done, 0x20, 0, 0);
                    Flush();
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                stream.Dispose();
            }
        }

        /// <summary>A statement's result set, then its DONE (or DONEINPROC) with the row count.</summary>
        public void Rows(List<string> names, List<string> kinds, List<object[]> rows)
        {
            w.Write((byte)0x81);
            w.Write((ushort)names.Count);
            for (int i = 0; i < names.Count; i++)
            {
                w.Write(0u);
                w.Write((ushort)1);
                WriteType(kinds[i]);
                WriteBVarChar(names[i]);
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++) WriteValue(kinds[i], row[i]);
            }
            WriteDone(doneToken, 0x11, 0xC1, rows.Count);
        }

        /// <summary>A statement without a result set: its rows affected, when it has a count.</summary>
        public void Count(int rowsAffected)
        {
            WriteDone(doneToken, rowsAffected >= 0 ? 0x11 : 0x01, 0, Math.Max(rowsAffected, 0));
        }

        private byte[] ReadMessage(out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFully(header)) return null;
                type = header[0];
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(body)) return null;
                message.Write(body, 0, body.Length);
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private bool ReadFully(byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
            }
            return true;
        }

        private void Flush()
        {
            byte[] data = output.ToArray();
            output.SetLength(0);
            byte packetId = 1;
            int offset = 0;
            do
            {
                // Packets hold at most 4088 data bytes whatever packet size the client sent at
                // login, unlike SQL Server, which uses the negotiated size.
                int length = Math.Min(4088, data.Length - offset);
                bool last = offset + length >= data.Length;
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 }, 0, 8);
                stream.Write(data, offset, length);
                offset += length;
            }
            while (offset < data.Length);
            stream.Flush();
        }

        private void PreLogin()
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, then their data.
            w.Write(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF,
                16, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 });
        }

        /// <summary>
        /// Accepts any login without reading the message, so credentials go unchecked, unlike SQL
        /// Server, which authenticates them.
        /// </summary>
        private void LoginAck()
        {
            const string program = "SqlServerStandIn";
            w.Write((byte)0xAD);
            w.Write((ushort)(10 + program.Length * 2));
            w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
            WriteBVarChar(program);
            w.Write(new byte[] { 16, 0, 0, 0 });
            // ENVCHANGE: the collation that the client sends its strings with.
            w.Write(new byte[] { 0xE3, 8, 0, 7, 5 });
            w.Write(Collation);
            w.Write((byte)0);
            WriteDone(Done, 0, 0, 0);
        }

        private void Batch(byte[] message)
        {
            int start = BitConverter.ToInt32(message, 0);
            doneToken = Done;
            try
            {
                // This lock runs every connection's batches and calls one at a time on the one
                // shared engine, whereas SQL Server runs sessions concurrently.
                lock (engine)
                {
                    engine.RunBatch(Encoding.Unicode.GetString(message, start, message.Length - start), Engine.NewVariables(), this);
                }
                WriteDone(Done, 0, 0, 0);
            }
            catch (Exception e)
            {
                WriteError(e);
                WriteDone(Done, 0x02, 0, 0);
            }
        }

        private void Rpc(byte[] message)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(message));
            r.ReadBytes(r.ReadInt32() - 4);
            ushort nameLength = r.ReadUInt16();
            // Only procedure id 10 is known; any other id gives an empty name, whereas SQL Server
            // runs each numbered system procedure.
            string name = nameLength == 0xFFFF
                ? (r.ReadUInt16() == 10 ? "sp_executesql" : "")
                : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
            r.ReadUInt16();
            List<Argument> arguments = new List<Argument>();
            doneToken = DoneInProc;
            try
            {
                while (r.BaseStream.Position < r.BaseStream.Length)
                {
                    Argument argument = new Argument();
                    argument.Name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2)).TrimStart('@');
                    byte status = r.ReadByte();
                    argument.Output = (status & 1) != 0;
                    argument.IsDefault = (status & 2) != 0;
                    argument.Value = ReadValue(r);
                    arguments.Add(argument);
                }

                lock (engine)
                {
                    engine.Call(name, arguments, this);
                }
                for (int i = 0; i < arguments.Count; i++)
                {
                    if (!arguments[i].Output) continue;
                    w.Write((byte)0xAC);
                    w.Write((ushort)i);
                    WriteBVarChar("@" + arguments[i].Name);
                    w.Write((byte)1);
                    w.Write(0u);
                    w.Write((ushort)1);
                    WriteType(arguments[i].Kind);
                    WriteValue(arguments[i].Kind, arguments[i].Value);
                }
                w.Write((byte)0x79);
                w.Write(0);
                WriteDone(DoneProc, 0, 0, 0);
            }
            catch (Exception e)
            {
                WriteError(e);
                WriteDone(DoneProc, 0x02, 0, 0);
            }
        }

        private static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            if (type == 0xE7)
            {
                ushort maxLength = r.ReadUInt16();
                r.ReadBytes(5);
                byte[] text = maxLength == 0xFFFF ? ReadPlp(r) : ReadUShortBytes(r);
                return text == null ? DBNull.Value : (object)Encoding.Unicode.GetString(text);
            }

            r.ReadByte();
            byte length = r.ReadByte();
            if (length == 0) return DBNull.Value;
            byte[] b = r.ReadBytes(length);
            switch (type)
            {
                case 0x26:
                    return length == 4 ? BitConverter.ToInt32(b, 0) : (object)BitConverter.ToInt64(b, 0);
                case 0x68:
                    return b[0] != 0;
                case 0x6F:
                    return BaseDate.AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(BitConverter.ToUInt32(b, 4) / 0.3);
                // Types other than nvarchar, int, bit and datetime throw here, whereas SQL Server
                // accepts parameters of every type.
                default:
                    throw new NotSupportedException("The stand-in takes no parameter of type 0x" + type.ToString("X2") + ".");
            }
        }

        private static byte[] ReadUShortBytes(BinaryReader r)
        {
            ushort length = r.ReadUInt16();
            return length == 0xFFFF ? null : r.ReadBytes(length);
        }

        private static byte[] ReadPlp(BinaryReader r)
        {
            if (r.ReadUInt64() == ulong.MaxValue) return null;
            MemoryStream data = new MemoryStream();
            for (int chunk; (chunk = r.ReadInt32()) != 0;) data.Write(r.ReadBytes(chunk), 0, chunk);
            return data.ToArray();
        }

        private void WriteType(string kind)
        {
            switch (kind)
            {
                case "int": w.Write(new byte[] { 0x26, 4 }); break;
                case "bit": w.Write(new byte[] { 0x68, 1 }); break;
                case "datetime": w.Write(new byte[] { 0x6F, 8 }); break;
                default: w.Write(new byte[] { 0xE7, 0xFF, 0xFF }); w.Write(Collation); break;
            }
        }

        private void WriteValue(string kind, object value)
        {
            bool isNull = value == null || value is DBNull;
            if (kind == "nvarchar")
            {
                if (isNull)
                {
                    w.Write(ulong.MaxValue);
                    return;
                }
                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                w.Write((ulong)text.Length);
                if (text.Length > 0)
                {
                    w.Write(text.Length);
                    w.Write(text);
                }
                w.Write(0);
            }
            else if (isNull)
            {
                w.Write((byte)0);
            }
            else if (kind == "int")
            {
                w.Write((byte)4);
                w.Write(Convert.ToInt32(value));
            }
            else if (kind == "bit")
            {
                w.Write((byte)1);
                w.Write((byte)(Convert.ToInt64(value) != 0 ? 1 : 0));
            }
            else
            {
                DateTime date = value is DateTime ? (DateTime)value : DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
                w.Write((byte)8);
                w.Write((date.Date - BaseDate).Days);
                w.Write((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
            }
        }

        private void WriteBVarChar(string text)
        {
            w.Write((byte)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }

        private void WriteDone(byte token, int status, int command, long rowCount)
        {
            w.Write(token);
            w.Write((ushort)status);
            w.Write((ushort)command);
            w.Write(rowCount);
        }

        private void WriteError(Exception e)
        {
            const string server = "127.0.0.1";
            int number = e is SqlError ? ((SqlError)e).Number : 50000;
            byte[] message = Encoding.Unicode.GetBytes(e.Message);
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + message.Length + 1 + server.Length * 2 + 1 + 4));
            w.Write(number);
            w.Write((byte)1);
            // Severity is always 16 and the line number written last is always 1, unlike SQL
            // Server, which reports each error's own.
            w.Write((byte)16);
            w.Write((ushort)e.Message.Length);
            w.Write(message);
            WriteBVarChar(server);
            WriteBVarChar("");
            w.Write(1);
        }
    }
}
