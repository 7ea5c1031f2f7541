/*
 * Sends a dispatch note to the UyumSoft despatch service and saves the returned ID and number on
 * the record. Send gets the UBL XML from XmlOlustur, turns it into the service's
 * DespatchAdviceType and posts it as a batch of one. On success it writes the ID and number to FIS
 * and the number to FINANS. One static WCF client serves every call. The private constructor runs
 * once through GetInstance and adds UyumSoftEndpointBehavior and the credentials from
 * Sabitler.EConsts, so Sabitler.Start must run first.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Utility;

namespace EFatura
{
    public class UyumEIrsaliye:IIrsaliye
    {
        #region Variables
        private static UyumEIrsaliye _instance;
        private static object Lockirsaliye = new object();
        /// <summary>
        /// Shared by Send and by the static EIrsaliyeMuklefimi. Its credentials are set in the
        /// private constructor.
        /// </summary>
        private static UyumIrsaliye.DespatchIntegrationClient _client = new UyumIrsaliye.DespatchIntegrationClient();
        #endregion

        #region Methods

        public EbelgeDonus Send(long fis,string aliciAlias)
        {

            var result = new EbelgeDonus();
            try
            {
                var irsaliye = XmlOlustur.GetInstance;
                var irsaliyeXml = irsaliye.Irsaliye(fis);
                // When no XML could be built, nothing is sent and result keeps its defaults:
                // ErrorCode 0 and EFatura false.
                if (irsaliyeXml != null && irsaliyeXml.Xml!=null)
                {
                  // The root name and namespace must match the DespatchAdvice root of the XML.
                  // Otherwise Deserialize throws, and the catch returns the exception message with
                  // ErrorCode -1.
                  var root = new XmlRootAttribute("DespatchAdvice") {Namespace = "urn:oasis:names:specification:ubl:schema:xsd:DespatchAdvice-2",IsNullable = false };
                  XmlSerializer serializer = new XmlSerializer(typeof(UyumIrsaliye.DespatchAdviceType),root);
                  var despatchType = (UyumIrsaliye.DespatchAdviceType)serializer.Deserialize(GetStream(irsaliyeXml.Xml));
                    var documents = new UyumIrsaliye.DespatchInfo[] { new UyumIrsaliye.DespatchInfo() { DespatchAdvice = despatchType } };
                    var sendResult = _client.SendDespatch( documents);
                    if (sendResult.IsSucceded)
                    {
                        // Only the first returned item is used. When it is missing, a fixed
                        // message takes the place of the ID in Uid and BelgeNo stays empty.
                        if(sendResult.Value.Length!=0 && sendResult.Value[0]!=null)
                        {
                        result.Uid = sendResult.Value[0].Id.ToString();
                        result.BelgeNo = sendResult.Value[0].Number.ToString();
                        }
                        else
                        {
                            result.Uid = "Kod alınamadı portaldan kontrol ediniz";
                        }
                        // Text values are escaped with SqlMetni. fis is a long, so it goes into
                        // the SQL directly.
                        string fatistek = "UPDATE FIS SET E_FATURA_GIDIS_ZAMANI=GETDATE(),E_FATURA_GIDIS_KODU='" + dbLayer.SqlMetni(result.Uid) + "',BELGENO='" + dbLayer.SqlMetni(result.BelgeNo) + "' WHERE ID=" + fis;
                        string finans = "UPDATE FINANS SET BELGENO='" + dbLayer.SqlMetni(result.BelgeNo) + "' WHERE FIS=" + fis;
                        Utility.DataLayer.GetInstance.SaveRow(ref fatistek);
                        Utility.DataLayer.GetInstance.SaveRow(ref finans);
                        result.EFatura = true;
                      
                    }
                    else
                    {
                        result.EFatura = false;
                        // The service message becomes Uid, and ErrorCode is set to -1.
                        result.Hata(sendResult.Message.ToString());
                    }
                }

            }
            catch (Exception ex)
            {
                result.EFatura = false;
                result.Hata(ex.Message);
            }
            return result;
        }

       
        /// <summary>
        /// Writes the text into a memory stream with the StreamWriter default UTF-8 encoding, then
        /// rewinds it so the deserializer reads from the start.
        /// </summary>
        private Stream GetStream(string s)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }
        private UyumEIrsaliye()
        {
            try
            {

                _client.Endpoint.EndpointBehaviors.Add(new UyumSoftEndpointBehavior());
                _client.ClientCredentials.UserName.UserName = Sabitler.EConsts.KullaniciAdi;
                _client.ClientCredentials.UserName.Password = Sabitler.EConsts.Sifre;
               
            }
            catch (Exception)
            {
                throw;
            }
        }
        public static UyumEIrsaliye GetInstance
        {
            get
            {
                lock (Lockirsaliye)
                {
                    if (_instance == null)
                    {
                        _instance = new UyumEIrsaliye();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Asks the service whether the tax number is registered for electronic dispatch notes,
        /// passing an empty string as the second argument. Sonuc is set only when the network check
        /// passes; when the network is unreachable it keeps the enum's default value.
        /// </summary>
        public static ResultEIrsaliyeMukellefimi EIrsaliyeMuklefimi(string vergiNumarasi)
        {
            var result = new ResultEIrsaliyeMukellefimi();
            if (Sabitler.IsConnededNet())
            {
                // GetInstance sets the behaviour and credentials before the first call opens _client.
                _ = GetInstance;
                if (_client.IsEDespatchUser(vergiNumarasi,"").Value)
                {
                    result.Sonuc = ResultEIrsaliyeMukellefimi.Status.EVET;
                }
                else
                {
                    result.Sonuc = ResultEIrsaliyeMukellefimi.Status.HAYIR;
                }
            }
            return result;
        }
        #endregion


    }
}
