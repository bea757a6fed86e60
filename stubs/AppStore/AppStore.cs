// Stand-in for the device's app store (in-app purchases and their restore): this machine's account has bought nothing, so a purchase
// fails and a restore finds nothing. Only a test's own call may put a receipt in Purchases.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AppStore
{
    public static class Store
    {
        /// <summary>Product id → receipt of what the account has bought (empty: unpaid).</summary>
        public static readonly Dictionary<string, string> Purchases = new Dictionary<string, string>();

        /// <summary>Buying needs a payment the stand-in never takes: it always fails.</summary>
        public static void Purchase(string productId, Action<string> bought, Action<string> failed) => failed("Purchase unavailable: " + productId);

        /// <summary>Gives the receipt of a purchase the account holds, else fails.</summary>
        public static void Restore(Action<string> restored, Action<string> failed)
        {
            if (Purchases.Count == 0) failed("No purchases to restore");
            else restored(Purchases.Values.First());
        }
    }
}
