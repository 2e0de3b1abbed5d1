// Stand-in for Unity IAP's store-extension namespace: the game imports it without using its types.
namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}
