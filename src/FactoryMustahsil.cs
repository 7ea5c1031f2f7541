/*
 * Chooses the producer-receipt provider from E_FATURA_FIRMA, which falls back to 0 when the
 * setting cannot be read. instance returns the shared UyumEMustahsil object only for UyumSoft and
 * null otherwise. BelgeNoSabiti returns tip unchanged for UyumSoft and "_ID" for any provider not
 * listed.
 */
namespace EFatura
{
  public  class FactoryMustahsil
    {
      public Utility.Enumlar.Firmalar Firma;

      public string BelgeNoSabiti(string tip)
      {
          if (Firma == Utility.Enumlar.Firmalar.Logo)
          {
              return "_ID";
          }
          if (Firma == Utility.Enumlar.Firmalar.Milsoft)
          {
              return "ABC2009123456789";
          }
          if (Firma == Utility.Enumlar.Firmalar.UyumSoft)
          {
              return tip;
          }
         
          return "_ID";
      }

        public FactoryMustahsil()
        {
            Firma = (Utility.Enumlar.Firmalar)(dbLayer.GetInt("SELECT E_FATURA_FIRMA FROM FIRMASABITLERI",0));
        }

        public IMustahsil instance()
        {
            if (Firma == Utility.Enumlar.Firmalar.UyumSoft)
            {
                return UyumEMustahsil.Instance;
            }
             return null;

        }
    }
}
