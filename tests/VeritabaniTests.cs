/*
 * The database jobs: the start, the settings, the provider factories, the status lookup tables and
 * the dbLayer fallbacks, each through the library as its caller uses it.
 */
using System;
using EFatura;
using Xunit;

namespace EFatura.Tests
{
    [Collection("StandIn")]
    public class VeritabaniTests
    {
        [Fact]
        public void Start_AyarlariVeSerileriYukler()
        {
            // The fixture has already called Start with this connection, and calling it again
            // still returns true. The flags, the account and the one-entry series lists are
            // expected to match the settings and the fixture's test account.
            Assert.True(Sabitler.Start(StandInFixture.Baglanti, "test"));
            Assert.True(Sabitler.EConsts.Fatura);
            Assert.True(Sabitler.EConsts.Irsaliye);
            Assert.False(Sabitler.EConsts.Arsiv);
            Assert.Equal("test", Sabitler.EConsts.KullaniciAdi);
            Assert.Equal("gizli", Sabitler.EConsts.Sifre);
            Assert.Equal(new[] { "FAT" }, Sabitler.EfaturaSerileri);
            Assert.Equal(new[] { "ARS" }, Sabitler.EarsivSerileri);
            Assert.Equal(new[] { "IRS" }, Sabitler.EIrsaliyeSerileri);
        }

        [Fact]
        public void Start_SunucuYoksaFalseVerirVeBaglantiyiKorur()
        {
            // Nothing listens on port 1, and Connect Timeout=1 keeps the wait short. A failed
            // Start must leave the working ConnectionString in place.
            Assert.False(Sabitler.Start("Server=127.0.0.1,1;User Id=sa;Password=sa;Connect Timeout=1", "test"));
            Assert.Equal(StandInFixture.Baglanti, Sabitler.ConnectionString);
        }

        [Fact]
        public void Fabrikalar_E_FATURA_FIRMAdanSecer()
        {
            // The E_FATURA_FIRMA setting reads 2 (see the dbLayer test below). With it,
            // Assert.Same checks that each factory hands out the shared instance.
            var fatura = new FactoryEFatura();
            Assert.Same(UyumSoft.GetInstance, fatura.Instance());
            // For the same series, the e-fatura factory returns it unchanged, while the e-irsaliye
            // factory returns _ID.
            Assert.Equal("IRS", fatura.BelgeNoSabiti("IRS"));
            Assert.Same(UyumEIrsaliye.GetInstance, new FactoryEIrsaliye().Instance());
            Assert.Equal("_ID", new FactoryEIrsaliye().BelgeNoSabiti("IRS"));
            Assert.Same(UyumEMustahsil.Instance, new FactoryMustahsil().instance());
        }

        [Fact]
        public void Fabrikalar_AyarOkunamazsaVarsayilanaDoner()
        {
            // An unreachable server makes the setting unreadable. The finally block restores the
            // shared static connection even if an assertion fails, so later tests still reach the
            // database.
            Sabitler.ConnectionString = "Server=127.0.0.1,1;Connect Timeout=1";
            try
            {
                // Expected defaults: no e-fatura or producer-receipt object, the _ID prefix, and
                // still the UyumSoft e-irsaliye instance.
                Assert.Null(new FactoryEFatura().Instance());
                Assert.Equal("_ID", new FactoryEFatura().BelgeNoSabiti("IRS"));
                Assert.Same(UyumEIrsaliye.GetInstance, new FactoryEIrsaliye().Instance());
                Assert.Null(new FactoryMustahsil().instance());
            }
            finally
            {
                Sabitler.ConnectionString = StandInFixture.Baglanti;
            }
        }

        [Fact]
        public void StatusSave_KoduBirKezSaklar()
        {
            EfaturaModule.EfaturaStatusSave(1300, "Alıcının 'kabul' yanıtı");
            EfaturaModule.EfaturaStatusSave(1300, "ikinci");
            // A second save with the same code neither adds a row nor replaces the first name, and
            // the apostrophe is kept. COUNT comes back boxed as a long, so it is compared with 1L.
            Assert.Equal(1L, StandInFixture.Deger("SELECT COUNT(*) FROM E_FATURA_KABUL_DURUMU WHERE ID = 1300"));
            Assert.Equal("Alıcının 'kabul' yanıtı", StandInFixture.Deger("SELECT AD FROM E_FATURA_KABUL_DURUMU WHERE ID = 1300"));

            EfaturaModule.MustahsilStatusSave(1300, "can't " + new string('x', 120));
            EfaturaModule.MustahsilStatusSave(1300, "ikinci");
            // The producer-receipt save turns the apostrophe into a space and cuts the name to 99
            // characters: the 6 of "can t " plus 93 of the 120 x's.
            Assert.Equal("can t " + new string('x', 93), StandInFixture.Deger("SELECT AD FROM E_MUSTAHSIL_KABUL_DURUMU WHERE ID = 1300"));
        }

        [Fact]
        public void DbLayer_HataliSorgudaVarsayilanaDoner()
        {
            // A failed query falls back instead of throwing: GetDatatable gives null, GetInt gives
            // the given default (as it also does for no rows), IsFind gives false and FillList
            // gives an empty list.
            Assert.Null(dbLayer.GetDatatable("SELECT * FROM OLMAYAN_TABLO"));
            Assert.Equal(7, dbLayer.GetInt("SELECT ID FROM OLMAYAN_TABLO", 7));
            Assert.Equal(7, dbLayer.GetInt("SELECT ID FROM FIS WHERE ID = -1", 7));
            Assert.Equal(2, dbLayer.GetInt("SELECT E_FATURA_FIRMA FROM FIRMASABITLERI", 7));
            Assert.False(dbLayer.IsFind("SELECT * FROM OLMAYAN_TABLO"));
            Assert.True(dbLayer.IsFind("SELECT ID FROM FIS WHERE ID = 1"));
            Assert.Empty(dbLayer.FillList("SELECT * FROM OLMAYAN_TABLO"));
            Assert.Equal("O''Neil", dbLayer.SqlMetni("O'Neil"));
        }

        [Fact]
        public void ConstEBelge_TipAdlariVeKlasorler()
        {
            Assert.Equal("EIRSALIYE", ConstEBelge.GetInstance.S_EIRSALIYE);
            Assert.Equal("C:\\Ebelge\\Irsaliye", ConstEBelge.GetInstance.S_EIRSALIYE_KLASOR);
        }

        [Fact]
        public void IsConnededNet_PingAdresineBakar()
        {
            // Expected to be true with the fixture's PingAdresi set to 127.0.0.1.
            Assert.True(Sabitler.IsConnededNet());
        }
    }
}
