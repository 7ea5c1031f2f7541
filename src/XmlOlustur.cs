/*
 * Builds the UBL-TR XML that the Uyum senders post: a DespatchAdvice for a dispatch note and a
 * CreditNote for a producer receipt, from the FIS record, its party (CARI), its lines (FIS_SATIR)
 * and the firm's title and tax number. The document ID is the record's BELGENO and each call gives
 * a new UUID. When the record can't be read, an unknown FIS or a database error, Xml stays null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;

namespace EFatura
{
    public class EbelgeXml
    {
        public string Xml { get; set; }
    }

    public class XmlOlustur
    {
        private static readonly XNamespace Cac = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        private static readonly XNamespace Cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
        private static readonly object Lock = new object();
        private static XmlOlustur _instance;

        private XmlOlustur()
        {
        }

        public static XmlOlustur GetInstance
        {
            get
            {
                lock (Lock)
                {
                    if (_instance == null)
                    {
                        _instance = new XmlOlustur();
                    }
                }
                return _instance;
            }
        }

        public EbelgeXml Irsaliye(long fis)
        {
            return Olustur(fis, (baslik, satirlar) => Belge("DespatchAdvice", baslik, "TEMELIRSALIYE", "DespatchAdviceTypeCode", "SEVK",
                Taraf("DespatchSupplierParty", baslik["FIRMA_UNVANI"], baslik["FIRMA_VERGI_NO"]),
                Taraf("DeliveryCustomerParty", baslik["UNVAN"], baslik["VERGI_NO"]),
                satirlar.Select((satir, i) => new XElement(Cac + "DespatchLine",
                    new XElement(Cbc + "ID", i + 1),
                    new XElement(Cbc + "DeliveredQuantity", new XAttribute("unitCode", satir["BIRIM"]), Convert.ToDecimal(satir["MIKTAR"])),
                    new XElement(Cac + "OrderLineReference", new XElement(Cbc + "LineID", i + 1)),
                    new XElement(Cac + "Item", new XElement(Cbc + "Name", satir["URUN_ADI"]))))));
        }

        public EbelgeXml Mustahsil(long fis)
        {
            return Olustur(fis, (baslik, satirlar) => Belge("CreditNote", baslik, "EARSIVBELGE", "CreditNoteTypeCode", "MUSTAHSILMAKBUZ",
                new XElement(Cbc + "DocumentCurrencyCode", "TRY"),
                Taraf("AccountingSupplierParty", baslik["FIRMA_UNVANI"], baslik["FIRMA_VERGI_NO"]),
                Taraf("AccountingCustomerParty", baslik["UNVAN"], baslik["VERGI_NO"]),
                new XElement(Cac + "LegalMonetaryTotal", Tutar("PayableAmount", satirlar.Sum(satir => Convert.ToDecimal(satir["TUTAR"])))),
                satirlar.Select((satir, i) => new XElement(Cac + "CreditNoteLine",
                    new XElement(Cbc + "ID", i + 1),
                    new XElement(Cbc + "CreditedQuantity", new XAttribute("unitCode", satir["BIRIM"]), Convert.ToDecimal(satir["MIKTAR"])),
                    Tutar("LineExtensionAmount", satir["TUTAR"]),
                    new XElement(Cac + "Item", new XElement(Cbc + "Name", satir["URUN_ADI"])),
                    new XElement(Cac + "Price", Tutar("PriceAmount", satir["FIYAT"]))))));
        }

        /// <summary>
        /// Reads the record with its party and the firm, and its lines, then lets belge build the
        /// document. Any failure, including a missing record, leaves Xml null.
        /// </summary>
        private EbelgeXml Olustur(long fis, Func<DataRow, DataRow[], XElement> belge)
        {
            var sonuc = new EbelgeXml();
            try
            {
                var baslik = dbLayer.GetDatatable("SELECT F.BELGENO, F.TARIH, C.UNVAN, C.VERGI_NO, S.FIRMA_UNVANI, S.FIRMA_VERGI_NO FROM FIS F JOIN CARI C ON C.ID = F.FK_CARI CROSS JOIN FIRMASABITLERI S WHERE F.ID = @fis", new SqlParameter("@fis", fis));
                var satirlar = dbLayer.GetDatatable("SELECT URUN_ADI, MIKTAR, BIRIM, FIYAT, TUTAR FROM FIS_SATIR WHERE FK_FIS = @fis ORDER BY ID", new SqlParameter("@fis", fis));
                if (baslik != null && baslik.Rows.Count > 0 && satirlar != null)
                {
                    sonuc.Xml = belge(baslik.Rows[0], satirlar.Select()).ToString();
                }
            }
            catch (Exception)
            {
                sonuc.Xml = null;
            }
            return sonuc;
        }

        private static XElement Belge(string kok, DataRow baslik, string profil, string tipAlani, string tip, params object[] icerik)
        {
            XNamespace ns = "urn:oasis:names:specification:ubl:schema:xsd:" + kok + "-2";
            return new XElement(ns + kok,
                new XAttribute(XNamespace.Xmlns + "cac", Cac),
                new XAttribute(XNamespace.Xmlns + "cbc", Cbc),
                new XElement(Cbc + "UBLVersionID", "2.1"),
                new XElement(Cbc + "CustomizationID", "TR1.2"),
                new XElement(Cbc + "ProfileID", profil),
                new XElement(Cbc + "ID", baslik["BELGENO"]),
                new XElement(Cbc + "CopyIndicator", false),
                new XElement(Cbc + "UUID", Guid.NewGuid()),
                new XElement(Cbc + "IssueDate", Convert.ToDateTime(baslik["TARIH"]).ToString("yyyy-MM-dd")),
                new XElement(Cbc + tipAlani, tip),
                icerik);
        }

        /// <summary>
        /// A party with its tax number, or its identity number when the number has 11 digits.
        /// </summary>
        private static XElement Taraf(string alan, object unvan, object vergiNo)
        {
            var no = vergiNo.ToString();
            return new XElement(Cac + alan, new XElement(Cac + "Party",
                new XElement(Cac + "PartyIdentification", new XElement(Cbc + "ID", new XAttribute("schemeID", no.Length == 11 ? "TCKN" : "VKN"), no)),
                new XElement(Cac + "PartyName", new XElement(Cbc + "Name", unvan))));
        }

        private static XElement Tutar(string alan, object tutar)
        {
            return new XElement(Cbc + alan, new XAttribute("currencyID", "TRY"), Convert.ToDecimal(tutar));
        }
    }
}
