/*
 * Result types that the provider calls return. EbelgeDonus carries the provider's ID, the document
 * number and an error code. On failure the Hata overloads put the error text into Uid and set
 * ErrorCode to -1, or to the code passed in.
 */
using System;

namespace EFatura
{
    public class EbelgeDonus
    {
        public string Uid { get; set; }
        public string BelgeNo { get; set; }
        public int ErrorCode { get; set; }
        public bool EFatura { get; set; }

        public void Hata(Exception ex)
        {
            ErrorCode = -1;
            Uid = ex.Message;
        }
        public void Hata(string mesaj)
        {
            ErrorCode = -1;
            Uid = mesaj;
        }

        public void Hata(int kod, string  mesaj)
        {
            ErrorCode = kod;
            Uid = mesaj;
        }
    }

    public class ResultEfaturaMukellefimi
    {
        public enum Status { EVET, HAYIR, KONTROL_EDILEMEDI };
        public Status Sonuc { get; set; }
    }

    public class ResultEIrsaliyeMukellefimi
    {
        /// <summary>
        /// Evet, hayir , kontrol edilemedi olarak sonuc dondurulmesi beklenir.
        /// </summary>
        public enum Status { EVET, HAYIR, KONTROL_EDILEMEDI };
        /// <summary>
        /// An unset Sonuc reads as EVET, the enum member whose value is zero.
        /// </summary>
        public Status Sonuc { get; set; }
    }
}
