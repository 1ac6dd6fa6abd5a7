// Stand-in for SQL Server, which can't be had here: a TDS 7.4 listener on 127.0.0.1 that
// System.Data.SqlClient logs in to. Each SQL batch goes to the MariaDB database named by the
// setting JALNEDEX_MYSQL, on one MariaDB connection per TDS connection; the answer is MariaDB's
// row count or error. Transactions map to MariaDB's BEGIN, COMMIT and ROLLBACK. Result sets are
// not sent back: SqlDBb only runs statements that change rows.
// Usage: mono SqlServerStandIn.exe [port, 1433 when not given]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MySql.Data.MySqlClient;

class SqlServerStandIn
{
    static string mysqlConn;
    static long lastTransactionId = 0;

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
        mysqlConn = Environment.GetEnvironmentVariable("JALNEDEX_MYSQL")
            ?? "Server=127.0.0.1;Port=3306;Database=jalnedex;Uid=jalnedex;Pwd=jalnedex;SslMode=Disabled;CharSet=utf8mb4";
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
        while (true)
        {
            Thread th = new Thread(Serve);
            th.IsBackground = true;
            th.Start(listener.AcceptTcpClient());
        }
    }

    static void Serve(object tcp)
    {
        try
        {
            using (TcpClient client = (TcpClient)tcp)
            using (NetworkStream stream = client.GetStream())
            using (MySqlConnection db = new MySqlConnection(mysqlConn))
            {
                db.Open();
                // SQL Server takes backslashes in string literals as they are.
                Execute(db, "SET SESSION sql_mode = CONCAT(@@sql_mode, ',NO_BACKSLASH_ESCAPES')");
                long transactionId = 0;
                byte type;
                byte[] request;
                while ((request = ReadMessage(stream, out type)) != null)
                {
                    MemoryStream reply = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(reply);
                    if (type == 0x12)
                    {
                        // PRELOGIN: only ENCRYPTION, set to "not supported".
                        w.Write(new byte[] { 0x01, 0x00, 0x06, 0x00, 0x01, 0xFF, 0x02 });
                    }
                    else if (type == 0x10)
                    {
                        // Any login is accepted without checking the user, password or database.
                        // SQL Server checks the credentials and also sends environment changes
                        // such as the database and packet size.
                        WriteLoginAck(w);
                        WriteDone(w, 0, 0);
                    }
                    else if (type == 0x01)
                    {
                        int headers = BitConverter.ToInt32(request, 0);
                        string sql = Encoding.Unicode.GetString(request, headers, request.Length - headers);
                        Run(db, sql, w);
                    }
                    else if (type == 0x0E)
                    {
                        int headers = BitConverter.ToInt32(request, 0);
                        ushort kind = BitConverter.ToUInt16(request, headers);
                        byte[] none = new byte[0];
                        // Only begin, commit and rollback act here. Other transaction-manager
                        // requests just get a DONE, and the isolation level sent with a begin is
                        // ignored, whereas SQL Server carries out both.
                        if (kind == 5)
                        {
                            Execute(db, "BEGIN");
                            transactionId = Interlocked.Increment(ref lastTransactionId);
                            WriteEnvChange(w, 8, BitConverter.GetBytes(transactionId), none);
                        }
                        else if (kind == 7 || kind == 8)
                        {
                            Execute(db, kind == 7 ? "COMMIT" : "ROLLBACK");
                            WriteEnvChange(w, (byte)(kind + 2), none, BitConverter.GetBytes(transactionId));
                        }
                        WriteDone(w, 0, 0);
                    }
                    else
                    {
                        // Other request types, such as the RPC calls SqlCommand uses for
                        // parameterised queries, get no reply at all, while SQL Server answers
                        // them.
                        continue;
                    }
                    w.Flush();
                    SendReply(stream, reply.ToArray());
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

    static int Execute(MySqlConnection db, string sql)
    {
        using (MySqlCommand cmd = new MySqlCommand(sql, db))
        {
            return cmd.ExecuteNonQuery();
        }
    }

    static void Run(MySqlConnection db, string sql, BinaryWriter w)
    {
        try
        {
            WriteDone(w, 0x10, Math.Max(0, Execute(db, sql)));
        }
        catch (MySqlException ex)
        {
            // The error number and text are MariaDB's, sent with a fixed severity of 16 and state
            // 1, so a client sees MariaDB codes where SQL Server would give its own.
            WriteError(w, ex.Number, ex.Message);
            WriteDone(w, 0x02, 0);
        }
    }

    /// <summary>
    /// Reads one request, joining its packets up to the one with status bit 0x01; null at the end.
    /// </summary>
    static byte[] ReadMessage(Stream stream, out byte type)
    {
        MemoryStream body = new MemoryStream();
        byte[] header = new byte[8];
        type = 0;
        while (true)
        {
            if (!ReadFull(stream, header, 8))
                return null;
            type = header[0];
            byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
            if (!ReadFull(stream, data, data.Length))
                return null;
            body.Write(data, 0, data.Length);
            if ((header[1] & 0x01) != 0)
                return body.ToArray();
        }
    }

    static bool ReadFull(Stream stream, byte[] buffer, int count)
    {
        int read = 0;
        while (read < count)
        {
            int n = stream.Read(buffer, read, count - read);
            if (n <= 0)
                return false;
            read += n;
        }
        return true;
    }

    static void SendReply(Stream stream, byte[] data)
    {
        int length = data.Length + 8;
        byte[] header = { 0x04, 0x01, (byte)(length >> 8), (byte)length, 0, 0, 1, 0 };
        stream.Write(header, 0, 8);
        stream.Write(data, 0, data.Length);
    }

    static void WriteBVarChar(BinaryWriter w, string text)
    {
        w.Write((byte)text.Length);
        w.Write(Encoding.Unicode.GetBytes(text));
    }

    static void WriteLoginAck(BinaryWriter w)
    {
        const string name = "SqlServerStandIn";
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + 1 + name.Length * 2 + 4));
        w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        WriteBVarChar(w, name);
        w.Write(new byte[] { 1, 0, 0, 0 });
    }

    static void WriteEnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(3 + newValue.Length + oldValue.Length));
        w.Write(type);
        w.Write((byte)newValue.Length);
        w.Write(newValue);
        w.Write((byte)oldValue.Length);
        w.Write(oldValue);
    }

    static void WriteDone(BinaryWriter w, ushort status, long rows)
    {
        w.Write((byte)0xFD);
        w.Write(status);
        w.Write((ushort)0);
        w.Write(rows);
    }

    static void WriteError(BinaryWriter w, int number, string message)
    {
        const string server = "127.0.0.1";
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
        w.Write(number);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        WriteBVarChar(w, server);
        w.Write((byte)0);
        w.Write(1);
    }
}
