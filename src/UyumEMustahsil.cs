/*
 * Sends producer receipts to the UyumSoft service and queries their status. Send gets the XML from
 * XmlOlustur, turns it into a UBL CreditNote and posts it with the user's credentials. It then
 * writes the returned document ID and receipt number back to FIS and FINANS. GetStatus queries one
 * document by its ID, maps the status code to a label, and stores both the code on the record and
 * the label in the status lookup table. A single static client and user-information object are set
 * up once by the private constructor through Instance, using the credentials from
 * Sabitler.EConsts.
 */
using System;
using Utility;
using System.Xml.Serialization;
using System.IO;
namespace EFatura
{
    public class UyumEMustahsil:IMustahsil
    {
        #region Variables
        private static UyumEMustahsil _instance;
        private static object LockMustahsil = new object();
        private static UyumMustahsil.BasicProducerReceiptIntegrationClient _client = new UyumMustahsil.BasicProducerReceiptIntegrationClient();
        /// <summary>
        /// Filled by the constructor and used by GetStatus. Send builds its own local copy from the
        /// same settings.
        /// </summary>
        private static UyumMustahsil.UserInformation userInfo;
        #endregion

        private UyumEMustahsil()
        {
            try
            {

                _client.Endpoint.EndpointBehaviors.Add(new UyumSoftEndpointBehavior());
                _client.ClientCredentials.UserName.UserName = Sabitler.EConsts.KullaniciAdi;
                _client.ClientCredentials.UserName.Password = Sabitler.EConsts.Sifre;

                userInfo = new UyumMustahsil.UserInformation();
                userInfo.Username = Sabitler.EConsts.KullaniciAdi;
                userInfo.Password = Sabitler.EConsts.Sifre;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static IMustahsil Instance
        {
            get
            {
                lock (LockMustahsil)
                {
                    if (_instance == null)
                    {
                        _instance = new UyumEMustahsil();
                    }
                }
                return _instance;
            }
        }

        public string GetStatus(long fis, string ebelgeUid,int kabulDurumu)
        {
            // The service takes an array of IDs. One ID is sent, and only the first result is
            // read.
            var ids = new string[1];
            ids[0] = ebelgeUid;

            var kabul = 0;
            var aciklama = "";
            var sonuc = _client.QueryProducerReceiptStatus(userInfo, ids);
            if (sonuc.IsSucceded && sonuc.Value != null )
            {
                // Each known code maps to a label, e.g. 50 gives "İmzalandı". Any other code
                // leaves aciklama empty.
                kabul = sonuc.Value[0].StatusCode;
                if (sonuc.Value[0].StatusCode == 0) aciklama = "Taslak";
                if (kabul == 1) aciklama = "İptal";
                if (kabul == 10) aciklama = "Kuyrukta";
                if (kabul == 20) aciklama = "İşleniyor";
                if (kabul == 50) aciklama = "İmzalandı";
                if (kabul == 100) aciklama = "Rapolanmaz";
                if (kabul == 200) aciklama = "Hatalı";
                if (kabul == 400) aciklama = "Silindi";
            }

            // Code 0 is never written. A draft returns "Taslak" and a failed query returns an
            // empty string, and neither changes FIS.
            if (kabul != 0)
            {
                var sql = "UPDATE FIS SET E_MUSTAHSIL_KABUL_DURUMU=" + kabul + " WHERE ID=" + fis;
                Utility.DataLayer.GetInstance.SaveRow(ref sql);
                // Adds the code and its label to E_MUSTAHSIL_KABUL_DURUMU only if that code is not
                // there yet.
                EfaturaModule.MustahsilStatusSave(kabul, aciklama);
            }

            return aciklama;
        }


        private Stream GetStream(string s)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        public EbelgeDonus Send(long fis)
        {
            var result = new EbelgeDonus();
            try
            {
                var mustahsil = XmlOlustur.GetInstance;
                var mustahsilXml = mustahsil.Mustahsil(fis);
                // When no XML comes back, BelgeNo holds the error text instead of a number.
                if (mustahsilXml != null && mustahsilXml.Xml != null)
                {
                    // The root name and namespace must match the CreditNote root of the XML, or
                    // Deserialize throws and the catch reports the message.
                    var root = new XmlRootAttribute("CreditNote") {Namespace = "urn:oasis:names:specification:ubl:schema:xsd:CreditNote-2", IsNullable = false};
                    XmlSerializer serializer = new XmlSerializer(typeof(UyumMustahsil.CreditNoteType), root);
                var mustahsilType = (UyumMustahsil.CreditNoteType)serializer.Deserialize(GetStream(mustahsilXml.Xml));
               
                    var documents = new UyumMustahsil.ProducerReceiptInfo[] { new UyumMustahsil.ProducerReceiptInfo() { Receipt = mustahsilType } };
                    var userInfo = new UyumMustahsil.UserInformation(); userInfo.Username = Sabitler.EConsts.KullaniciAdi; userInfo.Password = Sabitler.EConsts.Sifre;
                    var sendResult = _client.SendProducerReceipt( userInfo, documents);
                    // EFatura is not set on success, so it stays false. Failures are reported
                    // through BelgeNo rather than Hata, so ErrorCode stays 0 in every case.
                    if (sendResult.IsSucceded)
                    {
                        // The receipt number and document ID are taken from the first returned
                        // item.
                        result.BelgeNo = sendResult.Value[0].ReceiptNumber;
                        result.Uid = sendResult.Value[0].DocumentId;
                        var fatistek = "UPDATE FIS SET E_FATURA_GIDIS_ZAMANI=GETDATE(),E_FATURA_GIDIS_KODU='" + dbLayer.SqlMetni(result.Uid) + "',BELGENO='" + dbLayer.SqlMetni(result.BelgeNo) + "' WHERE ID=" + fis;
                        var finans = "UPDATE FINANS SET BELGENO='" + dbLayer.SqlMetni(result.BelgeNo) + "' WHERE FIS=" + fis;
                        Utility.DataLayer.GetInstance.SaveRow(ref fatistek);
                        Utility.DataLayer.GetInstance.SaveRow(ref finans);
                    }
                    else
                    {
                        result.EFatura = false;
                        // The service message goes into BelgeNo instead of a receipt number.
                        result.BelgeNo = sendResult.Message.ToString();
                    }
                }
                else
                {
                    result.BelgeNo = "Xml Oluşamadı";
                    result.EFatura = false;
                }

            }
            catch (Exception exception)
            {
                result.EFatura = false;
                result.BelgeNo = exception.Message;
            }
            return result;
        }
    }
}
