/*
 * Stand-in for SQL Server, for the tests and the example only. It speaks as much TDS on 127.0.0.1
 * as System.Data.SqlClient needs: PRELOGIN answered with encryption not supported, LOGIN7 answered
 * with LOGINACK (no login is checked), SQL batches and sp_executesql with integer, bit and nvarchar
 * parameters. The SQL runs on one in-memory SQLite database (Microsoft.Data.Sqlite) after ISNULL
 * and GETDATE are translated. Results come back with SQL Server's types: a column named in the
 * schema gets its declared type, also under an alias; any other column the type of its value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;

namespace StandIn
{
    /// <summary>
    /// Runs the SQL files once at construction and notes each column's declared type, then serves
    /// every client on its own task: Oturum reads a whole message with PaketOku, answers by packet
    /// type, and sends the reply through PaketYaz. Queries go through Calistir, which writes each
    /// result set with Tablo and Deger.
    /// </summary>
    public class TdsSunucu
    {
        private static readonly byte[] Harmanlama = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private readonly SqliteConnection _db = new SqliteConnection("Data Source=:memory:");
        private readonly Dictionary<string, string> _tipler = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly TcpListener _dinleyici;

        public TdsSunucu(int port, IEnumerable<string> sqlDosyalari)
        {
            _db.Open();
            foreach (var dosya in sqlDosyalari)
            {
                using var cmd = new SqliteCommand(Cevir(File.ReadAllText(dosya)), _db);
                cmd.ExecuteNonQuery();
            }
            using (var cmd = new SqliteCommand("SELECT p.name, p.type FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table'", _db))
            using (var r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    _tipler[r.GetString(0)] = r.GetString(1).ToUpperInvariant();
                }
            }
            _dinleyici = new TcpListener(IPAddress.Loopback, port);
            _dinleyici.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var istemci = await _dinleyici.AcceptTcpClientAsync();
                    _ = Task.Run(() => Oturum(istemci));
                }
            });
        }

        private static string Cevir(string sql)
        {
            sql = Regex.Replace(sql, @"\bISNULL\s*\(", "IFNULL(", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"\bGETDATE\s*\(\s*\)", "datetime('now', 'localtime')", RegexOptions.IgnoreCase);
        }

        private void Oturum(TcpClient istemci)
        {
            using var akis = istemci.GetStream();
            try
            {
                while (true)
                {
                    var (tip, veri) = PaketOku(akis);
                    var cevap = new MemoryStream();
                    var w = new BinaryWriter(cevap);
                    if (tip == 0x12)
                    {
                        // VERSION 15.0.2000 and ENCRYPTION 2 (not supported), so the login goes in plain text.
                        w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 2 });
                    }
                    else if (tip == 0x10)
                    {
                        var ad = Encoding.Unicode.GetBytes("StandIn");
                        w.Write((byte)0xAD);
                        w.Write((ushort)(10 + ad.Length));
                        w.Write(new byte[] { 1, 0x74, 0, 0, 4, (byte)(ad.Length / 2) });
                        w.Write(ad);
                        w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
                        w.Write(new byte[] { 0xE3, 8, 0, 7, 5 });
                        w.Write(Harmanlama);
                        w.Write((byte)0);
                        Done(w, 0, 0);
                    }
                    else if (tip == 0x01)
                    {
                        var basliklar = BitConverter.ToInt32(veri, 0);
                        Calistir(w, Encoding.Unicode.GetString(veri, basliklar, veri.Length - basliklar), new List<(string, object)>());
                    }
                    else if (tip == 0x03)
                    {
                        Rpc(w, new BinaryReader(new MemoryStream(veri)));
                    }
                    else
                    {
                        Done(w, 0x20, 0);
                    }
                    PaketYaz(akis, cevap.ToArray());
                }
            }
            catch (IOException)
            {
            }
        }

        private static (byte, byte[]) PaketOku(Stream akis)
        {
            var veri = new MemoryStream();
            var baslik = new byte[8];
            do
            {
                akis.ReadExactly(baslik);
                var govde = new byte[(baslik[2] << 8 | baslik[3]) - 8];
                akis.ReadExactly(govde);
                veri.Write(govde);
            }
            while ((baslik[1] & 1) == 0);
            return (baslik[0], veri.ToArray());
        }

        private static void PaketYaz(Stream akis, byte[] veri)
        {
            var i = 0;
            for (byte no = 1; ; no++)
            {
                var n = Math.Min(4088, veri.Length - i);
                var son = i + n == veri.Length;
                akis.Write(new byte[] { 4, (byte)(son ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, no, 0 });
                akis.Write(veri, i, n);
                i += n;
                if (son)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads an sp_executesql call: the statement, the declarations, then the values.
        /// </summary>
        private void Rpc(BinaryWriter w, BinaryReader r)
        {
            // ALL_HEADERS, then 0xFFFF, the procedure ID of sp_executesql and the option flags.
            r.ReadBytes(r.ReadInt32() - 4);
            // The procedure ID is skipped without being checked, so every RPC is run as if it were
            // sp_executesql, whereas SQL Server runs the procedure that the request names.
            r.ReadBytes(6);
            var degerler = new List<(string, object)>();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                var ad = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                r.ReadByte();
                var tip = r.ReadByte();
                var uzunluk = r.ReadUInt16();
                if (tip == 0xE7)
                {
                    r.ReadBytes(5);
                    uzunluk = r.ReadUInt16();
                    degerler.Add((ad, uzunluk == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(uzunluk))));
                }
                else
                {
                    // INTN and BITN: the max length, then the length and a little-endian integer.
                    var sayi = r.ReadBytes(uzunluk >> 8);
                    degerler.Add((ad, sayi.Length == 0 ? null : sayi.Select((b, i) => (long)b << (8 * i)).Sum() << (64 - 8 * sayi.Length) >> (64 - 8 * sayi.Length)));
                }
            }
            // The declarations string, the second value, is dropped, so parameters are bound by
            // name only and their declared types are not checked, unlike sp_executesql on SQL
            // Server.
            Calistir(w, (string)degerler[0].Item2, degerler.Skip(2));
        }

        private void Calistir(BinaryWriter w, string sql, IEnumerable<(string ad, object deger)> degerler)
        {
            // All connections share one database behind one lock, so statements from different
            // clients run strictly one after another, while SQL Server runs sessions concurrently.
            lock (_db)
            {
                try
                {
                    using var cmd = new SqliteCommand(Cevir(sql), _db);
                    foreach (var d in degerler)
                    {
                        cmd.Parameters.AddWithValue(d.ad, d.deger ?? DBNull.Value);
                    }
                    using var r = cmd.ExecuteReader();
                    do
                    {
                        if (r.FieldCount > 0)
                        {
                            Tablo(w, r);
                        }
                    }
                    while (r.NextResult());
                    Done(w, r.RecordsAffected >= 0 ? 0x10 : 0, r.RecordsAffected);
                }
                catch (Exception e)
                {
                    // An ERROR token of class 16, so that SqlClient throws SqlException.
                    w.BaseStream.SetLength(0);
                    w.Write((byte)0xAA);
                    w.Write((ushort)(14 + 2 * e.Message.Length));
                    // Every failure, whatever its cause, is reported as error number 50000,
                    // whereas SQL Server sends each error's own number and severity.
                    w.Write(50000);
                    w.Write(new byte[] { 1, 16 });
                    w.Write((ushort)e.Message.Length);
                    w.Write(Encoding.Unicode.GetBytes(e.Message));
                    w.Write(new byte[] { 0, 0, 1, 0, 0, 0 });
                    Done(w, 2, 0);
                }
            }
        }

        private void Tablo(BinaryWriter w, SqliteDataReader r)
        {
            var satirlar = new List<object[]>();
            while (r.Read())
            {
                var satir = new object[r.FieldCount];
                r.GetValues(satir);
                satirlar.Add(satir);
            }
            var tipler = new char[r.FieldCount];
            w.Write((byte)0x81);
            w.Write((ushort)r.FieldCount);
            for (var i = 0; i < r.FieldCount; i++)
            {
                var ornek = satirlar.Select(s => s[i]).FirstOrDefault(d => d != DBNull.Value);
                var tip = _tipler.GetValueOrDefault(r.GetName(i)) ?? (ornek is long ? "BIGINT" : ornek is double ? "FLOAT" : "NVARCHAR");
                tipler[i] = tip.StartsWith("BIT") ? 'b' : tip.StartsWith("INT") ? 'i' : tip.StartsWith("BIGINT") ? 'l' : tip.StartsWith("DATE") ? 'd' : tip.StartsWith("NVARCHAR") ? 's' : 'f';
                w.Write(0);
                w.Write((ushort)1);
                w.Write(tipler[i] switch { 'b' => new byte[] { 0x68, 1 }, 'i' => new byte[] { 0x26, 4 }, 'l' => new byte[] { 0x26, 8 }, 'd' => new byte[] { 0x6F, 8 }, 'f' => new byte[] { 0x6D, 8 }, _ => new byte[] { 0xE7, 0x40, 0x1F } });
                if (tipler[i] == 's')
                {
                    w.Write(Harmanlama);
                }
                w.Write((byte)r.GetName(i).Length);
                w.Write(Encoding.Unicode.GetBytes(r.GetName(i)));
            }
            foreach (var satir in satirlar)
            {
                w.Write((byte)0xD1);
                for (var i = 0; i < satir.Length; i++)
                {
                    Deger(w, tipler[i], satir[i]);
                }
            }
            Done(w, 0x11, satirlar.Count);
        }

        private static void Deger(BinaryWriter w, char tip, object deger)
        {
            if (deger == DBNull.Value)
            {
                w.Write(tip == 's' ? new byte[] { 0xFF, 0xFF } : new byte[] { 0 });
                return;
            }
            var c = CultureInfo.InvariantCulture;
            switch (tip)
            {
                case 'b':
                    w.Write(new byte[] { 1, (byte)(Convert.ToInt64(deger, c) != 0 ? 1 : 0) });
                    break;
                case 'i':
                    w.Write((byte)4);
                    w.Write(Convert.ToInt32(deger, c));
                    break;
                case 'l':
                    w.Write((byte)8);
                    w.Write(Convert.ToInt64(deger, c));
                    break;
                case 'f':
                    w.Write((byte)8);
                    w.Write(Convert.ToDouble(deger, c));
                    break;
                case 'd':
                    // Days since 1900-01-01, then the time of day in 1/300 seconds.
                    var zaman = Convert.ToDateTime(deger, c);
                    w.Write((byte)8);
                    w.Write((zaman.Date - new DateTime(1900, 1, 1)).Days);
                    w.Write((uint)(zaman.TimeOfDay.Ticks * 3 / 100000));
                    break;
                default:
                    var metin = Encoding.Unicode.GetBytes(Convert.ToString(deger, c));
                    w.Write((ushort)metin.Length);
                    w.Write(metin);
                    break;
            }
        }

        private static void Done(BinaryWriter w, int durum, long satir)
        {
            w.Write((byte)0xFD);
            w.Write((ushort)durum);
            w.Write((ushort)0);
            w.Write(satir);
        }
    }
}
