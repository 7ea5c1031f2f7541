/*
 * Shared enumerations of the maker's Utility library. Firmalar lists the e-document providers;
 * FIRMASABITLERI.E_FATURA_FIRMA holds their numbers.
 */
namespace Utility
{
    public class Enumlar
    {
        public enum Firmalar { Logo, Milsoft, UyumSoft, Kobi, Digitmerkezi, Nes }
    }
}
