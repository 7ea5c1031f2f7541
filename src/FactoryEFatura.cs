/*
 * Chooses the e-invoice provider from the E_FATURA_FIRMA setting, which the constructor reads once
 * and sets to 0 when the read fails. Instance returns the shared UyumSoft object only for that
 * provider and null for every other one, so callers must check for null. BelgeNoSabiti returns a
 * fixed value for each provider. For UyumSoft and Kobi it returns tip unchanged, for Digitmerkezi
 * and Nes it returns an empty string, and for any other provider it returns "_ID".
 */
using System;
using Utility;
namespace EFatura
{
    public class FactoryEFatura
    {
        public Utility.Enumlar.Firmalar Firma;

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
            if (Firma == Enumlar.Firmalar.UyumSoft)
            {
                return tip;
            }
            if (Firma == Enumlar.Firmalar.Kobi)
            {
                return tip;
            }
            if (Firma == Enumlar.Firmalar.Digitmerkezi)
            {
                return String.Empty;
            }
            if (Firma == Enumlar.Firmalar.Nes)
            {
                return String.Empty;
            }
            return "_ID";
        }

       public IEfatura Instance()
        {
            try
            {
                switch (Firma)
                {
                    case Enumlar.Firmalar.UyumSoft:
                        return UyumSoft.GetInstance;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public FactoryEFatura()
        {
            Firma = (Enumlar.Firmalar)(dbLayer.GetInt("SELECT E_FATURA_FIRMA FROM FIRMASABITLERI",0));
        }
    }
}
