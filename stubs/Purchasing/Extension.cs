// Stand-in for Unity IAP's UnityEngine.Purchasing.Extension: the module type the configuration
// builder takes.
namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}
