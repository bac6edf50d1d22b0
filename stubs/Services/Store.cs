// Stand-in for the app store: every purchase answers unpaid. Only a test's own call to
// AnswerPaidForTest makes the next purchases answer paid.
using System;
using UnityEngine;

namespace Services
{
    public static class Store
    {
        static bool paid;

        public static void AnswerPaidForTest(bool value) { paid = value; }

        public static void Buy(string productId, Action<bool> done)
        {
            Debug.Log("[store] " + productId + ": " + (paid ? "paid" : "unpaid"));
            done(paid);
        }
    }
}
