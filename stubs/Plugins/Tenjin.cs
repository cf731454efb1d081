// Stand-in for the Tenjin attribution SDK: a reported purchase is printed.
using System;
using System.Globalization;

public class Tenjin
{
    static Tenjin instance;

    public static Tenjin getInstance(string apiKey)
    {
        if (instance == null)
        {
            instance = new Tenjin();
        }
        return instance;
    }

    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId,
        string receipt, string signature)
    {
        // Nothing is sent, and the receipt and signature go unused.
        Console.WriteLine("[analytics] tenjin transaction " + productId + " " + quantity + " x " + unitPrice.ToString(CultureInfo.InvariantCulture) + " " + currencyCode);
    }
}
