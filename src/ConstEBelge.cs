/*
 * Keeps the fixed type names and folder paths for each e-document kind in one shared instance that
 * is created on first use. The private constructor fills the read-only fields once. GetInstance
 * builds the object under a lock on its first call and returns that same object on every later
 * call.
 */
namespace EFatura
{
   public class ConstEBelge
    {
        public readonly string S_EFATURA;
        public readonly string S_EARSIV;
        public readonly string S_EIRSALIYE;
        public readonly string S_MUSTAHSIL;

        public readonly string S_EFATURA_KLASOR;
        public readonly string S_EARSIV_KLASOR;
        public readonly string S_EIRSALIYE_KLASOR;

        private  ConstEBelge()
        {
           // Each folder path below is this root plus a subfolder, e.g. S_EFATURA_KLASOR becomes
           // "C:\Ebelge\Fatura".
           var kokKlasor = "C:\\Ebelge";
           S_EFATURA = "EFATURA";
           S_EARSIV = "EARSIV";
           S_EIRSALIYE = "EIRSALIYE";
           S_MUSTAHSIL = "EMUSTAHSIL";

           S_EFATURA_KLASOR = kokKlasor + "\\Fatura";
           S_EARSIV_KLASOR = kokKlasor + "\\Arsiv";
           S_EIRSALIYE_KLASOR = kokKlasor + "\\Irsaliye";
           
        }

        private static readonly object Lock = new object();

       private static ConstEBelge _instance;
       public static ConstEBelge GetInstance
       {
           get
           {
               lock (Lock)
               {
                   if (_instance == null)
                   {
                       _instance = new ConstEBelge();
                   }
               }
               return _instance;
           }
       }
    }
}
