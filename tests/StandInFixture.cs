/*
 * Starts the stand-in program in-process (SQL Server stand-in with the schema and test.sql, the
 * UyumSoft service stand-in with a test account) and the library against it, once for all tests.
 */
using System;
using EFatura;
using Xunit;

namespace EFatura.Tests
{
    public class StandInFixture
    {
        public const string Baglanti = "Server=127.0.0.1,14331;Database=EFatura;User Id=sa;Password=sa;Connect Timeout=5";

        public StandInFixture()
        {
            Environment.SetEnvironmentVariable("UYUM_ADRES", "http://127.0.0.1:5081");
            var klasor = AppContext.BaseDirectory;
            StandIn.Program.Baslat(new[] { "--SqlPort=14331", "--Urls=http://127.0.0.1:5081", "--Kullanici=test", "--Sifre=gizli", "--EIrsaliyeKullanicilari=2222222222", "--Sql=" + klasor + "EFatura.sql;" + klasor + "test.sql" });
            Sabitler.PingAdresi = "127.0.0.1";
            Sabitler.Start(Baglanti, "test");
        }

        public static object Deger(string sql)
        {
            return dbLayer.GetDatatable(sql).Rows[0][0];
        }
    }

    [CollectionDefinition("StandIn")]
    public class StandInKoleksiyonu : ICollectionFixture<StandInFixture>
    {
    }
}
