// Stand-in for Unity IAP's UnityEngine.Purchasing.Security (receipt validation). The game imports
// the namespace but validates no receipt; this is the error such a validation would raise.
namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : System.Exception
    {
    }
}
