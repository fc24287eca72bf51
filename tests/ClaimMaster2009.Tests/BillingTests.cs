/*
 * Checks the billing-database handler and the CMSQL handler against a running SQL Server that
 * holds sample data. Each test builds a fresh CLytecSqlHandler through Billing and calls one
 * lookup. It then compares the text written into the ref arguments, because amounts come back as
 * two-decimal strings rather than numbers. The CMSQL test also uses a WinForms timer to reach a
 * modal error box, so a failed connect can finish and the box's text can be read.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using LytecSql;
using Xunit;

/// <summary>
/// The billing-database lookups and the CMSQL connection, against the sample
/// billing database of stubs/sqlserver.
/// </summary>
[Collection("sqlserver")]
public class BillingTests
{
    /// <summary>
    /// Only the password varies, so a test can force a failed login while the server, database and
    /// user stay those of the fixture.
    /// </summary>
    private static CLytecSqlHandler Billing(string password = SqlServerFixture.Password)
    {
        return new CLytecSqlHandler(SqlServerFixture.DataSource, "billing", SqlServerFixture.User, password);
    }

    [Fact]
    public void ConnectsAndFindsBillsLinesAndProcedures()
    {
        string msg = "";
        using (CLytecSqlHandler handler = Billing())
        {
            Assert.True(handler.openLytecConn(ref msg));
            Assert.True(handler.goodBill("1001", ref msg));
            Assert.True(handler.goodBillPlusID("1001", "5", ref msg));
            // Bill 1001 has a line with ID 5 but none with ID 20, so this pair of asserts shows
            // that the line ID is matched and not just the bill.
            Assert.False(handler.goodBillPlusID("1001", "20", ref msg));
            Assert.True(handler.findProcedureInBill("1001", "85025", ref msg));
            Assert.False(handler.findProcedureInBill("1001", "99999", ref msg));
            Assert.True(handler.closeLytecConn(ref msg));
        }
    }

    [Fact]
    public void WrongPasswordIsAConnectionLevelProblem()
    {
        string msg = "";
        Assert.False(Billing("wrong").openLytecConn(ref msg));
        // A failed login comes back through the return value and this fixed message, not as an
        // exception.
        Assert.Equal("Connection level problem", msg);
    }

    /// <summary>
    /// Worked from the rows: on bill 1001 with primary-only payments, leaving out claim-level
    /// payments drops 97.50 to 90.00, so 7.50 of it is claim level. On bill 1002, SKIP01CHARGE
    /// takes the 0.01 charge off 64.01. Bill 1003 gives 95.25 either way, and GETADJUDDATE turns
    /// the paid text into a date in digits instead of an amount.
    /// </summary>
    [Theory]
    [InlineData("1001", "", "Y", "Y", "97.50")]
    [InlineData("1001", "", "Y", "N", "90.00")]
    [InlineData("1001", "", "S", "Y", "10.00")]
    [InlineData("1001", "", "N", "Y", "112.50")]
    [InlineData("1002", "", "Y", "Y", "64.01")]
    [InlineData("1002", "SKIP01CHARGE", "Y", "Y", "64.00")]
    [InlineData("1003", "", "Y", "Y", "95.25")]
    [InlineData("1003", "SKIP01CHARGE", "Y", "Y", "95.25")]
    [InlineData("1001", "GETADJUDDATE", "N", "Y", "20230520")]
    public void BillPaidFollowsPaymentTypesClaimLevelAndOverrides(string billing, string tranType, string primInsPayOnly, string incClaimLvlPay, string expected)
    {
        string paid = "", msg = "";
        Assert.True(Billing().getBillPaidSQL(billing, ref paid, ref msg, ref tranType, ref primInsPayOnly, ref incClaimLvlPay));
        Assert.Equal(expected, paid);
    }

    [Fact]
    public void BillThatDoesNotExistIsNotPaid()
    {
        string paid = "", msg = "", tranType = "", primInsPayOnly = "Y", incClaimLvlPay = "Y";
        Assert.False(Billing().getBillPaidSQL("9999", ref paid, ref msg, ref tranType, ref primInsPayOnly, ref incClaimLvlPay));
        // An unknown bill returns false but still leaves paid at 0.00 and a non-empty message.
        Assert.Equal("0.00", paid);
        Assert.NotEqual("", msg);
    }

    [Theory]
    [InlineData("1001", "1", "D", "", true, "25.00")]
    [InlineData("1001", "1", "COPAY", "", true, "-20.00")]
    [InlineData("1001", "5", "D", "", true, "0.00")]
    [InlineData("1002", "20", "D", "", false, "999999.99")]
    [InlineData("1002", "20", "COPAY", "", true, "-12.50")]
    [InlineData("1001", "1", "GETADJ", "", true, "20.00")]
    [InlineData("1001", "1", "", "Y", true, "60.00")]
    [InlineData("1001", "1", "", "S", true, "10.00")]
    [InlineData("1001", "5", "", "N", true, "35.00")]
    public void LinePayReadsRemittanceAdjustmentsAndPaymentTypes(string billing, string uniqueID, string tranType, string primInsPayOnly, bool found, string expected)
    {
        string pay = "", msg = "";
        Assert.Equal(found, Billing().getLinePaySQL(billing, uniqueID, ref pay, ref msg, ref tranType, ref primInsPayOnly));
        Assert.Equal(expected, pay);
    }

    [Fact]
    public void LineAllowedIsChargePlusItsAdjustments()
    {
        string allowed = "", msg = "";
        // One handler serves both calls, and allowed is overwritten by the second one.
        CLytecSqlHandler handler = Billing();
        Assert.True(handler.getLineAllowChgMinusAdjSQL("1001", "1", ref allowed, ref msg));
        Assert.Equal("80.00", allowed);
        Assert.True(handler.getLineAllowChgMinusAdjSQL("1001", "5", ref allowed, ref msg));
        Assert.Equal("45.00", allowed);
    }

    [Theory]
    [InlineData("1001", "", "125.00")]
    [InlineData("1002", "", "64.01")]
    [InlineData("1002", "SKIP01CHARGE", "64.00")]
    [InlineData("1002", "JUST01CHARGE", "0.01")]
    public void BillAllowedSkipsOrTakesThePennyCharge(string billing, string tranType, string expected)
    {
        string allowed = "";
        // The full 64.01 on bill 1002 splits into the 64.00 that SKIP01CHARGE keeps and the 0.01
        // that JUST01CHARGE keeps.
        Assert.True(Billing().getBillAllowChgMinusAdjSQL(billing, ref allowed, ref tranType));
        Assert.Equal(expected, allowed);
    }

    [Fact]
    public void FirstAddressIsTheFirstRow()
    {
        string code = "", msg = "";
        Assert.True(Billing().getFirstAddress(ref code, ref msg));
        Assert.Equal("MAIN", code);
    }

    [Theory]
    [InlineData("7", "7.00")]
    [InlineData("12.3", "12.30")]
    [InlineData("-5", "-5.00")]
    [InlineData("1.2345", "1.23")]
    [InlineData("1.239", "1.24")]
    public void CurrencyTextHasTwoDecimals(string text, string expected)
    {
        // The text is rewritten in place: 1.2345 rounds to 1.23 and 1.239 to 1.24, while whole or
        // one-decimal values get trailing zeros.
        Billing().stringToCurrency(ref text);
        Assert.Equal(expected, text);
    }

    [Theory]
    [InlineData("-12.50", "12.50")]
    [InlineData("12.50", "-12.50")]
    [InlineData("0.00", "0.00")]
    public void CurrencySignIsReversed(string text, string expected)
    {
        Assert.True(Billing().reverseCurrencySign(ref text));
        // Zero keeps its form and does not become -0.00.
        Assert.Equal(expected, text);
    }

    [Fact]
    public void CmsqlHandlerConnectsWithALoginAndDisconnects()
    {
        using (CmSQLHandler cmsql = new CmSQLHandler(SqlServerFixture.DataSource, "CMSQL", SqlServerFixture.User, SqlServerFixture.Password))
        {
            cmsql.connect();
            Assert.True(cmsql.connected());
            cmsql.disconnect();
            Assert.False(cmsql.connected());
        }
        // getHandler hands back one shared instance, so two calls give the same object.
        Assert.Same(CmSQLHandler.getHandler(), CmSQLHandler.getHandler());
        // A failed login shows its connection string, but not the password.
        string shown = null;
        Timer timer = new Timer();
        timer.Interval = 500;
        // A WinForms timer ticks only while a message loop runs, and the modal box shown during
        // connect runs one, so this handler fires while connect is still waiting on it.
        timer.Tick += delegate
        {
            timer.Stop();
            Form box = Application.OpenForms[Application.OpenForms.Count - 1];
            // The box's text is read from its private msgbox_text field by reflection, and closing
            // the box lets connect go on and throw.
            shown = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            box.Close();
        };
        timer.Start();
        Assert.ThrowsAny<Exception>(() => new CmSQLHandler(SqlServerFixture.DataSource, "CMSQL", SqlServerFixture.User, "wrong-secret").connect());
        Assert.Contains("CMSQL", shown);
        Assert.DoesNotContain("wrong-secret", shown);
    }
}
