/*
 * The UyumSoft e-invoice provider that FactoryEFatura.Instance returns: one shared instance behind
 * a lock, with no calls of its own yet.
 */
namespace EFatura
{
    public class UyumSoft : IEfatura
    {
        private static readonly object Lock = new object();
        private static UyumSoft _instance;

        private UyumSoft()
        {
        }

        public static UyumSoft GetInstance
        {
            get
            {
                lock (Lock)
                {
                    if (_instance == null)
                    {
                        _instance = new UyumSoft();
                    }
                }
                return _instance;
            }
        }
    }
}
