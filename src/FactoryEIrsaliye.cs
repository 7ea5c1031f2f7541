/*
 * Chooses the dispatch-note provider from the same E_FATURA_FIRMA setting. When the query fails or
 * returns no row, it falls back to UyumSoft rather than to 0. Instance returns the shared
 * UyumEIrsaliye object only for UyumSoft and null otherwise.
 */
using System;
using Utility;

namespace EFatura
{
  public  class FactoryEIrsaliye
    {
        public Utility.Enumlar.Firmalar Firma;

        public FactoryEIrsaliye()
        {
            Firma = (Enumlar.Firmalar)dbLayer.GetInt("SELECT E_FATURA_FIRMA FROM FIRMASABITLERI", (int)Enumlar.Firmalar.UyumSoft);
        }

        public string BelgeNoSabiti(string tip)
        {
            if (Firma == Enumlar.Firmalar.Logo)
            {
                return "_ID";
            }
            if (Firma == Enumlar.Firmalar.Milsoft)
            {
                return "ABC2009123456789";
            }

            return "_ID";
        }

        public IIrsaliye Instance()
        {
            try
            {
                switch (Firma)
                {
                    case Enumlar.Firmalar.UyumSoft:
                        return UyumEIrsaliye.GetInstance; 
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
