/*
 * The sending jobs against the UyumSoft service stand-in: a dispatch note, the e-despatch user
 * query, a producer receipt and its status, each through the library as its caller uses it.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using EFatura;
using Xunit;

namespace EFatura.Tests
{
    /// <summary>
    /// Shares one StandInFixture with VeritabaniTests, and xUnit runs a collection's tests one at a
    /// time, so no two tests touch the same rows or static state at once.
    /// </summary>
    [Collection("StandIn")]
    public class GonderimTests
    {
        [Fact]
        public void Irsaliye_NumarayiVeIdyiKayitlaraYazar()
        {
            var sonuc = new FactoryEIrsaliye().Instance().Send(1, "");
            // The Uid is passed as the failure message, so a failed send shows what came back in
            // it.
            Assert.True(sonuc.EFatura, sonuc.Uid);
            // Expects the IRS series, then four fixed digits and a nine-digit counter: sixteen
            // characters in all.
            Assert.Matches("^IRS2026[0-9]{9}$", sonuc.BelgeNo);
            // The same number must reach FIS and the matching FINANS row, and the Uid must go to
            // E_FATURA_GIDIS_KODU. A send time must also be stored, because a DBNull would fail
            // IsType.
            Assert.Equal(sonuc.BelgeNo, StandInFixture.Deger("SELECT BELGENO FROM FIS WHERE ID = 1"));
            Assert.Equal(sonuc.Uid, StandInFixture.Deger("SELECT E_FATURA_GIDIS_KODU FROM FIS WHERE ID = 1"));
            Assert.IsType<DateTime>(StandInFixture.Deger("SELECT E_FATURA_GIDIS_ZAMANI FROM FIS WHERE ID = 1"));
            Assert.Equal(sonuc.BelgeNo, StandInFixture.Deger("SELECT BELGENO FROM FINANS WHERE FIS = 1"));
        }

        [Fact]
        public void Irsaliye_XmlOlusmayanKaydiGondermez()
        {
            // Record 99 has no data to build XML from. The result says it was not sent, with
            // ErrorCode 0 and no number.
            var sonuc = UyumEIrsaliye.GetInstance.Send(99, "");
            Assert.False(sonuc.EFatura);
            Assert.Equal(0, sonuc.ErrorCode);
            Assert.Null(sonuc.BelgeNo);
        }

        [Fact]
        public void EIrsaliyeMuklefimi_KayitliVergiNumarasinaEvetDer()
        {
            // As in a new process: no instance yet and an unopened client, so the query comes first.
            var tip = typeof(UyumEIrsaliye);
            // Swaps the private static client for a new, unopened one and clears the cached
            // instance. If either field is renamed, GetField returns null and the test fails here.
            var client = tip.GetField("_client", BindingFlags.NonPublic | BindingFlags.Static);
            client.SetValue(null, Activator.CreateInstance(client.FieldType));
            tip.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The fixture lists 2222222222 as an e-despatch user; 4444444444 is not listed.
            Assert.Equal(ResultEIrsaliyeMukellefimi.Status.EVET, UyumEIrsaliye.EIrsaliyeMuklefimi("2222222222").Sonuc);
            Assert.Equal(ResultEIrsaliyeMukellefimi.Status.HAYIR, UyumEIrsaliye.EIrsaliyeMuklefimi("4444444444").Sonuc);
            Assert.True(UyumEIrsaliye.GetInstance.Send(1, "").EFatura);
        }

        [Fact]
        public void Mustahsil_NumarayiYazarVeDurumuSaklar()
        {
            var mustahsil = new FactoryMustahsil().instance();
            var sonuc = mustahsil.Send(2);
            Assert.Matches("^MST2026[0-9]{9}$", sonuc.BelgeNo);
            Assert.Equal(sonuc.BelgeNo, StandInFixture.Deger("SELECT BELGENO FROM FIS WHERE ID = 2"));
            Assert.Equal(sonuc.BelgeNo, StandInFixture.Deger("SELECT BELGENO FROM FINANS WHERE FIS = 2"));

            // The status text comes back, and its code, 50, is stored on the FIS row and named in
            // the lookup table.
            Assert.Equal("İmzalandı", mustahsil.GetStatus(2, sonuc.Uid, 0));
            Assert.Equal(50, StandInFixture.Deger("SELECT E_MUSTAHSIL_KABUL_DURUMU FROM FIS WHERE ID = 2"));
            Assert.Equal("İmzalandı", StandInFixture.Deger("SELECT AD FROM E_MUSTAHSIL_KABUL_DURUMU WHERE ID = 50"));
        }

        [Fact]
        public void Mustahsil_SatirsizMakbuzHataliOkunur()
        {
            var mustahsil = new FactoryMustahsil().instance();
            // Record 3 has no lines. It is still sent, but its status reads as Hatalı.
            Assert.Equal("Hatalı", mustahsil.GetStatus(3, mustahsil.Send(3).Uid, 0));
        }

        [Fact]
        public void Mustahsil_XmlOlusmayanKaydiGondermez()
        {
            // The dispatch path leaves BelgeNo null for a record without XML; this path puts a
            // message in BelgeNo instead.
            Assert.Equal("Xml Oluşamadı", new FactoryMustahsil().instance().Send(99).BelgeNo);
        }
    }
}
