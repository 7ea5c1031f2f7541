/*
 * Stand-in for the UyumSoft despatch and producer-receipt services, for the tests and the example
 * only; SoapCore hosts it with the contracts of stubs/UyumProxies.cs. It works from what it
 * receives: the account and the registered e-despatch users come from the settings, and the
 * numbers, IDs and receipt statuses it assigns are kept in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using UyumIrsaliye;
using UyumMustahsil;

namespace StandIn
{
    public class UyumServis : IDespatchIntegration, IBasicProducerReceiptIntegration
    {
        public const string Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private readonly IConfiguration _ayarlar;
        private readonly IHttpContextAccessor _istek;
        private readonly Dictionary<string, int> _siralar = new Dictionary<string, int>();
        private readonly Dictionary<string, int> _durumlar = new Dictionary<string, int>();

        public UyumServis(IConfiguration ayarlar, IHttpContextAccessor istek)
        {
            _ayarlar = ayarlar;
            _istek = istek;
        }

        public Result<DespatchIdentity[]> SendDespatch(DespatchInfo[] despatches)
        {
            // The message processor in Program puts the UsernameToken of the request here.
            var token = _istek.HttpContext.Items["UsernameToken"] as XElement;
            var sonuc = new Result<DespatchIdentity[]> { Message = Hesap(token?.Element(XName.Get("Username", Wsse))?.Value, token?.Element(XName.Get("Password", Wsse))?.Value) };
            if (sonuc.Message == null)
            {
                sonuc.IsSucceded = true;
                sonuc.Value = despatches.Select(d => new DespatchIdentity { Id = d.DespatchAdvice.UUID, Number = Numara(d.DespatchAdvice.ID, d.DespatchAdvice.IssueDate) }).ToArray();
            }
            return sonuc;
        }

        public Result<bool> IsEDespatchUser(string vergiNumarasi, string alias)
        {
            return new Result<bool> { IsSucceded = true, Value = _ayarlar["EIrsaliyeKullanicilari"].Split(',').Contains(vergiNumarasi) };
        }

        public Result<ReceiptIdentity[]> SendProducerReceipt(UserInformation userInfo, ProducerReceiptInfo[] receipts)
        {
            var sonuc = new Result<ReceiptIdentity[]> { Message = Hesap(userInfo?.Username, userInfo?.Password) };
            if (sonuc.Message == null)
            {
                sonuc.IsSucceded = true;
                sonuc.Value = receipts.Select(m => new ReceiptIdentity { DocumentId = m.Receipt.UUID, ReceiptNumber = Numara(m.Receipt.ID, m.Receipt.IssueDate) }).ToArray();
                lock (_durumlar)
                {
                    foreach (var m in receipts)
                    {
                        // 50 (signed) for a receipt with lines, 200 (error) for one without.
                        _durumlar[m.Receipt.UUID] = m.Receipt.CreditNoteLine?.Length > 0 ? 50 : 200;
                    }
                }
            }
            return sonuc;
        }

        public Result<ReceiptStatus[]> QueryProducerReceiptStatus(UserInformation userInfo, string[] documentIds)
        {
            var sonuc = new Result<ReceiptStatus[]> { Message = Hesap(userInfo?.Username, userInfo?.Password) };
            lock (_durumlar)
            {
                if (sonuc.Message == null && documentIds.Any(id => !_durumlar.ContainsKey(id)))
                {
                    sonuc.Message = "Belge bulunamadı";
                }
                if (sonuc.Message == null)
                {
                    sonuc.IsSucceded = true;
                    sonuc.Value = documentIds.Select(id => new ReceiptStatus { StatusCode = _durumlar[id] }).ToArray();
                }
            }
            return sonuc;
        }

        /// <summary>
        /// Null when the user name and password are the account's, else the reason for refusing.
        /// </summary>
        private string Hesap(string kullaniciAdi, string sifre)
        {
            return kullaniciAdi == _ayarlar["Kullanici"] && sifre == _ayarlar["Sifre"] ? null : "Kullanıcı adı veya şifre hatalı";
        }

        /// <summary>
        /// Keeps a complete 16-character number; otherwise gives the ID's series, the year and the
        /// next 9-digit sequence for that series and year, e.g. IRS2026000000001.
        /// </summary>
        private string Numara(string id, DateTime tarih)
        {
            if (id.Length == 16)
            {
                return id;
            }
            lock (_siralar)
            {
                var onEk = id.Substring(0, 3) + tarih.Year;
                _siralar[onEk] = _siralar.GetValueOrDefault(onEk) + 1;
                return onEk + _siralar[onEk].ToString("D9");
            }
        }
    }
}
