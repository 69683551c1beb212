// Stand-in for the in-app billing purchaser: answers TestAnswer (0, not paid) at once; no store.
using System;

public class Purchaser
{
    // The answer every purchase gets: 0 = not paid. Only a test sets it to anything else.
    public static int TestAnswer = 0;

    public void DoIapPurchase(int product, Action<int> result)
    {
        UnityEngine.Debug.Log("Purchaser.DoIapPurchase(" + product + ") -> " + TestAnswer);
        if (result != null)
        {
            result(TestAnswer);
        }
    }

    public static void Reset()
    {
        TestAnswer = 0;
    }
}
