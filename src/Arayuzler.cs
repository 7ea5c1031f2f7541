/*
 * The provider interfaces that the factories return. IEfatura has no member, since nothing calls
 * one yet.
 */
namespace EFatura
{
    public interface IEfatura
    {
    }

    public interface IIrsaliye
    {
        EbelgeDonus Send(long fis, string aliciAlias);
    }

    public interface IMustahsil
    {
        EbelgeDonus Send(long fis);
        string GetStatus(long fis, string ebelgeUid, int kabulDurumu);
    }
}
