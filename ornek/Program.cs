/*
 * The README's example: the caller's part of the library. It starts the library, points the ping
 * address at this machine, sends a dispatch note, asks whether the receiver is an e-despatch user,
 * sends a producer receipt and queries its status, printing each result.
 * Arguments: connection string, dispatch FIS ID, producer receipt FIS ID, receiver's tax number.
 */
using System;
using EFatura;

var baglanti = args.Length > 0 ? args[0] : "Server=127.0.0.1,14330;Database=EFatura;User Id=sa;Password=sa;Connect Timeout=5";
var irsaliyeFis = args.Length > 1 ? long.Parse(args[1]) : 1;
var makbuzFis = args.Length > 2 ? long.Parse(args[2]) : 2;
var vergiNo = args.Length > 3 ? args[3] : "1234567801";

if (!Sabitler.Start(baglanti, "ornek"))
{
    Console.WriteLine("Veritabanına bağlanılamadı.");
    return 1;
}
Sabitler.PingAdresi = "127.0.0.1";

var irsaliye = new FactoryEIrsaliye().Instance().Send(irsaliyeFis, "");
Console.WriteLine($"İrsaliye: Uid={irsaliye.Uid} BelgeNo={irsaliye.BelgeNo} ErrorCode={irsaliye.ErrorCode}");
Console.WriteLine($"{vergiNo} e-irsaliye mükellefi mi: {UyumEIrsaliye.EIrsaliyeMuklefimi(vergiNo).Sonuc}");

var mustahsil = new FactoryMustahsil().instance();
var makbuz = mustahsil.Send(makbuzFis);
Console.WriteLine($"Müstahsil makbuzu: Uid={makbuz.Uid} BelgeNo={makbuz.BelgeNo} ErrorCode={makbuz.ErrorCode}");
Console.WriteLine($"Makbuz durumu: {mustahsil.GetStatus(makbuzFis, makbuz.Uid, 0)}");
return 0;
