// Stand-in for the app store's in-app purchase plugin (it shows the store's dialog and may take a
// payment). Here no payment is ever taken: Purchase answers unpaid a moment later, as the dialog
// would; only a test's own SetPaidForTest(true) makes it answer paid.
using System;
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        static bool s_Paid;

        public static void Purchase(string productId, Action<bool> onResult)
        {
            Engine.Defer(0.5f, () => onResult(s_Paid));
        }

        // Stand-in only, for tests.
        public static void SetPaidForTest(bool paid) { s_Paid = paid; }
    }
}
