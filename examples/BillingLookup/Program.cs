using System;
using LytecSql;

/// <summary>
/// Prints what the billing-database lookups compute for one bill.
/// Usage: BillingLookup.exe DATASOURCE DATABASE USER PASSWORD BILLING UNIQUEID
/// </summary>
internal class Program
{
    private static int Main(string[] args)
    {
        // Exactly six arguments are taken, in the order of the usage text. A wrong count exits
        // with 2 and a failed connection exits with 1, so a caller can tell the two apart.
        if (args.Length != 6)
        {
            Console.Error.WriteLine("usage: BillingLookup DATASOURCE DATABASE USER PASSWORD BILLING UNIQUEID");
            return 2;
        }
        string billing = args[4], uniqueID = args[5];
        // "N" and "Y" are the first values of primInsPayOnly and incClaimLvlPay. amount is reused
        // for every lookup, so each line prints only the latest result.
        string msg = "", amount = "", tranType = "", primInsPayOnly = "N", incClaimLvlPay = "Y";
        using (CLytecSqlHandler handler = new CLytecSqlHandler(args[0], args[1], args[2], args[3]))
        {
            if (!handler.openLytecConn(ref msg))
            {
                Console.Error.WriteLine(msg);
                return 1;
            }
            Console.WriteLine("bill " + billing + " exists: " + handler.goodBill(billing, ref msg));
            // These strings are passed by ref to several lookups, so a value one call leaves in
            // tranType or primInsPayOnly reaches the next call.
            handler.getBillPaidSQL(billing, ref amount, ref msg, ref tranType, ref primInsPayOnly, ref incClaimLvlPay);
            Console.WriteLine("bill paid:      " + amount);
            handler.getLinePaySQL(billing, uniqueID, ref amount, ref msg, ref tranType, ref primInsPayOnly);
            Console.WriteLine("line " + uniqueID + " pay:    " + amount);
            handler.getLineAllowChgMinusAdjSQL(billing, uniqueID, ref amount, ref msg);
            Console.WriteLine("line allowed:   " + amount);
            handler.getBillAllowChgMinusAdjSQL(billing, ref amount, ref msg);
            Console.WriteLine("bill allowed:   " + amount);
            handler.closeLytecConn(ref msg);
        }
        return 0;
    }
}
