/*
 * Reads the e-document settings from the first row of FIRMASABITLERI into one shared instance. The
 * private constructor runs the query once. It sets load only when a row comes back. GetInstance
 * builds a new instance on every access until a load succeeds, so settings that could not be read
 * at first are read again on a later call. The invoice credentials, invoice type and the POS and
 * archive flags are read only when E_FATURA is true. Invoicing is switched off again when any
 * credential is empty.
 */
using System;
using System.Data;
namespace EFatura
{
   public class EbelgeConsts
   {
       private static object Lock = new object();
       /// <summary>
       /// True only after the settings query returned a row. GetInstance checks it to decide
       /// whether to query again.
       /// </summary>
       public bool load = false;

       public bool Fatura { get; set; }
       public bool Arsiv { get; set; }
       public bool Fis { get; set; }
       public bool Irsaliye { get; set; }

       public string FirmaKodu { get; set; }
       public string KullaniciAdi { get; set; }
       public string Sifre { get; set; }

       public int FaturaTipi { get; set; }
       public bool ElektronikArsivGonderir { get; set; }
       public bool FaturaGonderir { get; set; }

       private EbelgeConsts()
       {
          

         // GetDatatable returns null on failure, and using accepts null, so in that case every
         // property keeps its default value.
         using(DataTable tablo = dbLayer.GetDatatable("SELECT \r\n                    E_FATURA_FIRMA_KODU,\r\n                    ISNULL(E_FATURA_KULLANICI_ADI, '') AS E_FATURA_KULLANICI_ADI,\r\n                     ISNULL(E_FATURA_SIFRE, '') AS E_FATURA_SIFRE,\r\n                     ISNULL(E_FATURA_TIPI, 0) AS E_FATURA_TIPI,\r\n                     ISNULL(E_FATURA, 0) AS E_FATURA,\r\n                     ISNULL(E_ARSIV, 0) AS E_ARSIV,\r\n                     ISNULL(E_IRSALIYE, 0) AS E_IRSALIYE,\r\n                     ISNULL(E_FIS, 0) AS E_FIS,                     \r\n                     ISNULL(E_FIS_FIRMA_KODU, '') AS E_FIS_FIRMA_KODU,\r\n                     ISNULL(E_FIS_KULLANICI_ADI, '') AS E_FIS_KULLANICI_ADI,\r\n                     ISNULL(E_FIS_SIFRE, '') AS E_FIS_SIFRE,\r\n                     ISNULL(POS_EFATURA_GONDERIR, 0) AS POS_EFATURA_GONDERIR,\r\n                     ISNULL(POS_ELEKTRONIK_ARSIV_GONDERIR, 0) AS POS_ELEKTRONIK_ARSIV_GONDERIR,\r\n                     ISNULL(E_FATURA_EKNOT, 0) AS E_FATURA_EKNOT\r\n                     FROM FIRMASABITLERI"))
        {
             if (tablo != null && tablo.Rows.Count > 0)
             {
                 load = true;
                 var row = tablo.Rows[0];
                 // Bit columns convert to "True" or "False", so the upper-case comparison with
                 // "TRUE" yields the flag. The ISNULL default of 0 gives "0" and so reads as
                 // false.
                 Fatura = row["E_FATURA"].ToString().ToUpper() == "TRUE";
                 Irsaliye = row["E_IRSALIYE"].ToString().ToUpper() == "TRUE";

                 if (Fatura)
                 {
                     FirmaKodu = row["E_FATURA_FIRMA_KODU"].ToString();
                     KullaniciAdi = row["E_FATURA_KULLANICI_ADI"].ToString();
                     Sifre = row["E_FATURA_SIFRE"].ToString();

                     var m = 0;
                     // FaturaTipi stays 0 when the value does not parse.
                     if (int.TryParse(row["E_FATURA_TIPI"].ToString(), out m))
                     {
                         FaturaTipi = m;
                     }

                     // E_FATURA_FIRMA_KODU has no ISNULL, but a NULL value turns into an empty
                     // string, so it also switches invoicing off here.
                     if (FirmaKodu == "" || KullaniciAdi == "" || Sifre == "")
                     {
                         Fatura = false;
                     }
                 }
                 // Checked again after the credential test, so the archive and POS flags stay
                 // false when the credentials are incomplete.
                 if (Fatura)
                 {
                     ElektronikArsivGonderir = row["POS_ELEKTRONIK_ARSIV_GONDERIR"].ToString().ToUpper() == "TRUE";
                     FaturaGonderir = row["POS_EFATURA_GONDERIR"].ToString().ToUpper() == "TRUE";
                     Arsiv = row["E_ARSIV"].ToString().ToUpper() == "TRUE";
                 }
             }
        }
       }

       #region Instance
       private static EbelgeConsts _instance = null;
       public static EbelgeConsts GetInstance
        {
            get
            {
                lock (Lock)
                {
                    if (_instance  == null || _instance.load==false)
                    {
                        _instance  = new EbelgeConsts();
                    }
                }
                return _instance;
            }
        }
        #endregion
    }
}
