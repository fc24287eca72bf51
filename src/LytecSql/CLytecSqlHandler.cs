/*
 * Wraps one SqlConnection to a billing database, opens it on demand from stored server, catalog
 * and credentials, and answers questions about bills and their detail lines: whether a bill or
 * line exists, payment, allowed and adjustment totals, line amounts from remittance rows, and a
 * latest service date. Every amount query names its single result column DollarAmountToGet and
 * runs through the private getDollarAmountUsingSQL. That method fills a DataSet, reads row 0 and
 * normalizes the text to two decimals with stringToCurrency. Payment amounts are then sign-flipped
 * with reverseCurrencySign. Most failures come back as false plus a ref message, with
 * IndexOutOfRangeException thrown and caught internally to signal an empty result. The connection
 * stays open between calls until closeLytecConn or Dispose closes it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.Data.Odbc;
using System.IO.Ports;
using System.Windows.Forms;

namespace LytecSql
{
    public class CLytecSqlHandler : IDisposable
    {
        /// <summary>
        /// These four values are concatenated into the connection string by openLytecConn. Changes
        /// made through setDBConnectValues take effect at the next open.
        /// </summary>
        string dataSource;
        string initialCat;
        string userID;
        string password;
        /// <summary>
        /// openConn is true only after a successful Open. Every query method checks it and opens on
        /// demand, and both closing paths reset it.
        /// </summary>
        Boolean openConn;
        /// <summary>
        /// conDatabase is assigned before Open is attempted, so after a failed open it refers to an
        /// unopened connection while openConn stays false.
        /// </summary>
        SqlConnection conDatabase;

        #region constructors
        /// <summary>
        /// Only stores the values; no connection is made until a query or openLytecConn needs one.
        /// </summary>
        public CLytecSqlHandler(string dataSource, string initialCat, string userID, string password)
        {
            this.dataSource = dataSource;
            this.initialCat = initialCat;
            this.userID = userID;
            this.password = password;
            openConn = false;
            conDatabase = null;
        }
        /// <summary>
        /// All connection values stay empty, so setDBConnectValues must be called before any query
        /// can open a connection.
        /// </summary>
        public CLytecSqlHandler()
        {
            string dataSource="", initialCat="", userID="", password="";

            this.dataSource = dataSource;
            this.initialCat = initialCat;
            this.userID = userID;
            this.password = password;
            openConn = false;
            conDatabase = null;
        }
        #endregion
        #region private methods
        /// <summary>
        /// Closes the connection only if it was opened through openLytecConn; called from
        /// Dispose(true).
        /// </summary>
        private void myFinalize()
        {
            if (openConn == true)
            {
                try
                {
                    conDatabase.Close();
                    openConn = false;
                }
                catch(System.IndexOutOfRangeException)
                {
                    
                }
            }
        }
        #endregion
        #region methods
        /// <summary>
        /// Replaces the stored values and drops the current connection reference, so the next query
        /// builds and opens a fresh connection from the new values. The return is true in every
        /// case.
        /// </summary>
        public Boolean setDBConnectValues(string dataSource, string initialCat, string userID, string password)
        {
            this.dataSource = dataSource;
            this.initialCat = initialCat;
            this.userID = userID;
            this.password = password;
            openConn = false;
            conDatabase = null;

            return true;
        }
        /// <summary>
        /// Closes the open connection, if there is one. The return is true in every case, and
        /// connMsg isn't written.
        /// </summary>
        public Boolean closeLytecConn(ref string connMsg)
        {

            if (openConn == true)
            {
                try
                {
                    conDatabase.Close();
                    openConn = false;

                }
                catch (IndexOutOfRangeException)
                {
                }
            }
            return true;
        }
        /// <summary>
        /// Returns true at once when a connection is already open. Otherwise it builds a SQL Server
        /// connection string with each value in double quotes and opens it. On failure it writes a
        /// short reason into connMsg and returns false instead of throwing.
        /// </summary>
        public Boolean openLytecConn(ref string connMsg)
        {

            Boolean toReturn= false;
            if (openConn == true)
            {
                toReturn = true;
            }
            
            else
            {
                // Collapses doubled backslashes: a stored HOST\\SQLEXPRESS (two backslashes)
                // becomes HOST\SQLEXPRESS, the server\instance form SqlConnection expects.
                dataSource=dataSource.Replace(@"\\", @"\");
                string connectionString = Convert.ToString("Data Source=\"" + dataSource + "\";Initial Catalog=\""
                       + initialCat + "\";User ID=\"" + userID + "\"; Password=\"" + password + "\"");
       
                 SqlConnection sqlConn;
       
                try
                {
                    sqlConn = new SqlConnection(connectionString);
                    conDatabase = sqlConn;
                    sqlConn.Open();
                    openConn = true;
                    toReturn = true;
                }
                catch (System.IndexOutOfRangeException)
                {
                    connMsg = "Connection could not be made";
                    toReturn = false;
                }
                catch (System.InvalidOperationException)
                {
                    connMsg = "Connection already open or bad data server";
                    toReturn = false;
                }
                catch (System.Data.SqlClient.SqlException)
                {
                    connMsg = "Connection level problem";
                    toReturn = false;
                }
                    
            }
            return toReturn;
        }
        /// <summary>
        /// Returns true when at least one billing detail row matches both the bill number and the
        /// line's unique id. If the connection can't be opened it throws IndexOutOfRangeException,
        /// outside the try below; lookup failures only set sqlMsg and return false.
        /// </summary>
        public Boolean goodBillPlusID(string billing, string uniqueID, ref string sqlMsg)
        {
            string connMsg = null;
            if ((openConn == false) && (!(openLytecConn(ref connMsg))))
            {
                throw new System.IndexOutOfRangeException("Could not open database");
            }

            Boolean toReturn;
            toReturn = false;

            string sqlStatement;
            sqlStatement = Convert.ToString("select billing from \"billing detail\" "
                    + " where billing = @billing and \"unique id\" = @uniqueID");

            SqlDataAdapter  adapter;
            DataSet ds;

            // Both values go in as SqlParameters, not into the SQL text.
            SqlCommand sqlCom = new SqlCommand(sqlStatement, conDatabase);
            sqlCom.Parameters.Add(new SqlParameter("@billing", billing));
            sqlCom.Parameters.Add(new SqlParameter("@uniqueID", uniqueID));
            ds = new DataSet("goodBill");
            adapter = new SqlDataAdapter();
            adapter.SelectCommand = sqlCom;
            try
            {
                // Fill returns the number of rows added. Zero rows and a null billing column both
                // reach the same catch below through IndexOutOfRangeException.
                if (adapter.Fill(ds) == 0)
                {
                    throw new System.IndexOutOfRangeException("Could not find Bill and UniqueID");
                }
                if (ds.Tables[0].Rows[0].IsNull("billing") == true)
                {
                    throw new System.IndexOutOfRangeException("Could not find Bill and UniqueID");
                }

                toReturn = true;

            }
            catch (System.IndexOutOfRangeException)
            {
                toReturn = false;
                sqlMsg = "Could not find Bill and Unique ID using SQL command: " + sqlStatement;
            }
            catch (System.Data.SqlClient.SqlException)
            {
                toReturn = false;
                sqlMsg = "Could not find Bill and Unique ID using SQL command: " + sqlStatement;
            }

            finally
            {
            }

            return toReturn;
        }
        /// <summary>
        /// Same check as goodBillPlusID but on the bill number alone. getBillPaidSQL and
        /// findProcedureInBill use it to tell an existing bill that has no amount from a bill that
        /// doesn't exist.
        /// </summary>
        public Boolean goodBill(string billing, ref string sqlMsg)
        {
            string connMsg = null;
            if ((openConn == false) && (!(openLytecConn(ref connMsg))))
            {
                throw new System.IndexOutOfRangeException("Could not open database");
            }

            Boolean toReturn;

            string sqlStatement;
            sqlStatement = Convert.ToString("select billing from \"billing detail\" "
                    + " where billing = @billing");

            SqlDataAdapter adapter;
            DataSet ds;

            SqlCommand sqlCom = new SqlCommand(sqlStatement, conDatabase);
            sqlCom.Parameters.Add(new SqlParameter("@billing", billing));
            ds = new DataSet("goodBill");
            adapter = new SqlDataAdapter();
            adapter.SelectCommand = sqlCom;
            try
            {
                if (adapter.Fill(ds) == 0)
                {
                    throw new System.IndexOutOfRangeException("Could not find Bill  ");
                }
                if (ds.Tables[0].Rows[0].IsNull("billing") == true)
                {
                    throw new System.IndexOutOfRangeException("Could not find Bill  ");
                }

                toReturn = true;

            }
            catch (System.IndexOutOfRangeException)
            {
                toReturn = false;
                sqlMsg = "Could not find Bill  using SQL command: " + sqlStatement;
            }
            catch (System.Data.SqlClient.SqlException)
            {
                toReturn = false;
                sqlMsg = "Could not find Bill using SQL command: " + sqlStatement;
            }

            finally
            {
            }

            return toReturn;
        }
        /// <summary>
        /// Public form for callers with ready-made SQL text; it passes no parameters. With sType
        /// "S" the raw column text is returned; any other value normalizes it to currency.
        /// </summary>
        public Boolean getDollarAmountUsingSQL(string sqlStatement, ref string dollarAmountOut,string sType)
        {
            return getDollarAmountUsingSQL(sqlStatement, null, ref dollarAmountOut, sType);
        }
        /// <summary>
        /// Runs a query whose first row must have a DollarAmountToGet column. An aggregate with no
        /// matching rows still yields one row holding NULL, which is routed to the
        /// IndexOutOfRangeException path. That path and SqlException both set dollarAmountOut to
        /// "0.00" and return false. A failed connection returns false and leaves dollarAmountOut
        /// unchanged.
        /// </summary>
        private Boolean getDollarAmountUsingSQL(string sqlStatement, SqlParameter[] parameters, ref string dollarAmountOut, string sType)
        {
            string connMsg = null;
            Boolean toReturn = false;
            if ((openConn == false) && (!(openLytecConn(ref connMsg))))
            {
                return false;
            }
            DataSet ds;
            SqlDataAdapter adapter;
            SqlCommand sqlCom = new SqlCommand(sqlStatement, conDatabase);
            if (parameters != null)
            {
                sqlCom.Parameters.AddRange(parameters);
            }
            ds = new DataSet("dollarAmount");
            adapter = new SqlDataAdapter();
            adapter.SelectCommand = sqlCom;

            try
            {

                // A query that returns no rows makes Rows[0] below throw IndexOutOfRangeException,
                // which lands in the same catch.
                adapter.Fill(ds);

                if (ds.Tables[0].Rows[0].IsNull("DollarAmountToGet") == true)
                {
                    throw new System.IndexOutOfRangeException("Could not find dollar amount to get");
                }
                //read rows
                dollarAmountOut = ds.Tables[0].Rows[0]["DollarAmountToGet"].ToString();
                // "S" is used for the service-date string from getBillPaidSQL, which must not get
                // decimal formatting.
                if (sType != "S")
                {
                    stringToCurrency(ref dollarAmountOut);
                }
                toReturn = true;

            }
            catch (System.IndexOutOfRangeException)
            {
                dollarAmountOut = "0.00";
                toReturn = false;
            }
            catch (System.Data.SqlClient.SqlException)
            {
                dollarAmountOut = "0.00";
                toReturn = false;
            }

            finally
            {
            }

            return toReturn;
        }
        /// <summary>
        /// Rewrites a numeric string as whole part, point and exactly two decimals, rounding half
        /// up on the third decimal, away from zero. Examples: "5" becomes "5.00", "12.3" becomes
        /// "12.30", "12.344" becomes "12.34" and "12.345" becomes "12.35". Callers here use only
        /// the rewritten ref value.
        /// </summary>
        public Boolean stringToCurrency(ref string dollarAmountOut)
        {
            Boolean toReturn = false;
            string sFirstPart;
            string sSecondPart;
            // sFirstPart keeps the whole part with its trailing point; a value without a point
            // gets one appended, so "80" becomes "80.".
            if (dollarAmountOut.IndexOf(".") > 0)
            {
                sFirstPart = dollarAmountOut.Substring(0, dollarAmountOut.IndexOf(".") + 1);
            }
            else
            {
                if (dollarAmountOut.IndexOf(".") < 0)
                {
                    sFirstPart = dollarAmountOut + ".";
                }
                else
                {
                    sFirstPart = "0.";
                }
            }
            sSecondPart = "00";
            if (dollarAmountOut.IndexOf(".") > 0)
            {
                
                int idx;
                idx = dollarAmountOut.IndexOf(".") + 1;
                if (dollarAmountOut.Length > idx)
                {
                    sSecondPart = dollarAmountOut.Substring(dollarAmountOut.IndexOf(".") + 1, dollarAmountOut.Length - dollarAmountOut.IndexOf(".") - 1);
                    if (sSecondPart.Length > 2)
                    {
                        // Only the third decimal decides rounding and later digits are ignored, so
                        // "1.0049" becomes "1.00".
                        if (Convert.ToInt32(sSecondPart.Substring(2, 1)) >= 5)
                        {
                            string sTempVal;
                            sTempVal = sFirstPart.Substring(0, sFirstPart.Length - 1);
                            // Joins the whole part and three decimals into one integer in
                            // thousandths. For "0.995" this gives "0995"; adding 10 gives 1005,
                            // which splits back into "1." and "00", so the result is "1.00".
                            sTempVal = sTempVal + sSecondPart.Substring(0, 3);

                            // Adds one cent away from zero, carrying into the whole part.
                            sSecondPart = Convert.ToString(Math.Abs(Convert.ToInt32(sTempVal)) + 10).PadLeft(4, '0');
                            // The sign is restored from the original text because Math.Abs dropped
                            // it. PadLeft(4) keeps at least one whole digit: "0.125" gives
                            // 125+10=135, padded to "0135", so the whole part reads "0" and the
                            // result is "0.13".
                            sFirstPart = (sFirstPart.StartsWith("-") ? "-" : "") + sSecondPart.Substring(0, sSecondPart.Length - 3) + ".";
                            // Keeps the hundredths digits and drops the thousandths digit, which
                            // only carried the rounding.
                            sSecondPart = sSecondPart.Substring(sSecondPart.Length - 3, 2);
                        }
                    }
                }
            }
            // Pads a single decimal and cuts extra ones, so every result has exactly two digits
            // after the point.
            sSecondPart = sSecondPart.PadRight(2, '0');
            sSecondPart = sSecondPart.Substring(0, 2);
            dollarAmountOut = sFirstPart + sSecondPart;
            return toReturn;
        }
        /// <summary>
        /// Returns the bill's payment total, or with sTranType "GETADJUDDATE" its latest service
        /// date. The statement comes from one of three paths. The first is the date query. The
        /// second sums a custom field when getNumberOfLinesWithoutCustom2UsingSQL reports "0". The
        /// third sums extended amounts over selected transaction types. Amounts are sign-reversed.
        /// If the lookup fails, the method still returns true when the bill exists, with billPayOut
        /// as the failed query left it, "0.00" after an empty or failing query.
        /// </summary>
        public Boolean getBillPaidSQL(string billing, ref string billPayOut, ref string sqlMsg, ref string sTranType, ref string sPrimInsPayOnly, ref string sIncClaimLvlPay)
        {
            string sqlStatement;
            Boolean toReturn = false;
            string sType = "D";
            string sTypeList;
            // For the date query, sPrimInsPayOnly picks which list of transaction types to
            // exclude: "S", "Y" or any other value.
            if (sTranType == "GETADJUDDATE")
            {
                string sSType = "S";
                sType = sSType;
                if (sPrimInsPayOnly == sSType)
                {
                    sTypeList = " (0, 1, 2, 3, 4, 5 ,7 , 8,  9,10, 12, 13,  14,  15, 16, 17, 18, 19, 20) ";
                }
                else
                {
                    if (sPrimInsPayOnly == "Y")
                    {
                        sTypeList = " (0, 1, 3, 4, 5 , 6, 8,  9,  11, 12, 13, 14, 15, 16, 17, 18, 19, 20) ";
                    }
                    else
                    {
                        sTypeList = " (0, 3, 6,  9, 11,12, 15, 16, 17, 18, 19, 20) ";
                    }
                }
                // Style 112 of SQL Server's CONVERT gives yyyymmdd text. top 1 with descending
                // order keeps the latest service date among rows whose item's charge line (sub
                // item 0) is printed.
                sqlStatement = Convert.ToString("select top  1   convert(varchar, bd.[service date 1], 112) "
                + " as DollarAmountToGet from  [billing detail] bd " +
                 " inner join [transaction code] t on t.code = bd.[transaction code] " +
                 " inner join [billing detail] chg on chg.billing = bd.billing  " +
                 " and chg.item = bd.item and chg.[sub item] = 0 " +
                 " where chg.[print detail] = 1 and t.type not in " + sTypeList +
                 " and bd.billing = @billing" + " order by bd.[service date 1] desc ");
            }
            else
                if (getNumberOfLinesWithoutCustom2UsingSQL(billing, sTranType) == "0")
                {
                    // Chosen when no printed charge line lacks the custom field, that is, when the
                    // count difference is "0". A "-1" error from the count helper goes to the
                    // extended-amount branch instead.
                    sqlStatement = Convert.ToString("select  sum( convert(money,bdc.[custom field])  ) as DollarAmountToGet from [billing detail] bd "
                        + "inner join [bill detail custom field] bdc  on bd.[unique id] = bdc.[id] "
                        + "inner join [custom field definition]cfd on cfd.[field id] = bdc.[field id] "
                        + "where bd.billing = @billing" + " and bd.[print detail] = 1 and cfd.[table type]  = 5  and cfd.[sort order] = 2 ");
                }
                else
                {
                    // Joins each detail row to its item's charge line so that only items with a
                    // printed charge count. The type list is appended next from sPrimInsPayOnly:
                    // "Y", "S", or the combined list for any other value.
                    sqlStatement = Convert.ToString("select sum(bd.extended) as DollarAmountToGet from [billing detail] bd "
                    + " inner join [transaction code] t on t.code = bd.[transaction code] " +
                     " inner join [billing detail] chg on chg.billing = bd.billing  " +
                     " and chg.item = bd.item and chg.[sub item] = 0 " +
                     " where   chg.[print detail] = 1 and t.type in  ");


                    if (sPrimInsPayOnly == "Y")
                    {
                        sqlStatement = sqlStatement + " (2,10) ";
                    }
                    else
                    {
                        if (sPrimInsPayOnly == "S")
                        {
                            sqlStatement = sqlStatement + " (6,11) ";
                        }
                        else
                        {
                            sqlStatement = sqlStatement + " (2,10,6,11,9,12) ";
                        }
                    }
                    //do we get claim level payments?
                    if (sIncClaimLvlPay == "N")
                    {
                        // "N" keeps only rows with a nonzero sub item, which leaves out the sub
                        // item 0 rows.
                        sqlStatement = sqlStatement + " and bd.[sub item] != 0 ";
                    }


                    if (sTranType == "SKIP01CHARGE")
                    {
                        // SKIP01CHARGE leaves out items whose charge is exactly 0.01.
                        sqlStatement = sqlStatement + "  and chg.Charge != 0.01 ";
                    }

                    sqlStatement = sqlStatement + " and bd.billing  =  @billing";
                }
            if (sTranType == "GETADJUDDATE")
            {
                // With sType "S" the yyyymmdd text comes back as is, and no sign reversal is
                // applied to the date.
                if (getDollarAmountUsingSQL(sqlStatement, new SqlParameter[] { new SqlParameter("@billing", billing) }, ref billPayOut, sType))
                {
                    toReturn = true;

                }
            }
            else
            {
                if (getDollarAmountUsingSQL(sqlStatement, new SqlParameter[] { new SqlParameter("@billing", billing) }, ref billPayOut, sType))
                {
                    toReturn = true;
                    // Payments are returned with the sign reversed, so "-150.00" becomes "150.00".
                    // A value reverseCurrencySign can't parse turns the result to false.
                    if (!reverseCurrencySign(ref billPayOut))
                    {
                        toReturn = false;
                    }
                }
            }
            // Falls back to the existence check: an existing bill with nothing to sum counts as
            // success, and goodBill writes sqlMsg only when the bill is missing.
            if (toReturn == false)
            {
                if (goodBill(billing, ref sqlMsg))
                {
                    toReturn = true;
                }
                else
                {
                    toReturn = false;
                }
            }
            return toReturn;
        }
        /// <summary>
        /// Computes a line's allowed amount as its own extended amount plus the summed extended
        /// amounts of type 8 rows on the same item. Example: a line of "100.00" with type 8 rows
        /// summing to "-20.00" gives 80, whose ToString "80" is normalized to "80.00". sqlMsg isn't
        /// written.
        /// </summary>
        public Boolean getLineAllowChgMinusAdjSQL(string billing, string uniqueID, ref string lineAllowOut, ref string sqlMsg)
        {
            string sqlStatement;
            Boolean toReturn;
            string  temp;
            temp = null;
            string sLineAmt=null;
            string sType = "D";
            double dLine;
            double dTemp;

            sqlStatement = " select extended as DollarAmountToGet from \"billing detail\" where \"unique id\" = @uniqueID" + " and billing = @billing";
            // If the line's own amount is missing, the method returns false without running the
            // second query.
            if (getDollarAmountUsingSQL(sqlStatement, new SqlParameter[] { new SqlParameter("@uniqueID", uniqueID), new SqlParameter("@billing", billing) }, ref sLineAmt, sType))
            {

                sqlStatement = "select   sum(extended) as DollarAmountToGet from \"billing detail\"  , " 
                     + " \"transaction code\" where \"transaction code\" = code and billing = @billing"
                     + " and type = 8 and item = (select item from \"billing detail\" where \"unique id\" = @uniqueID" + ")  ";
                
                
                // The Boolean result is not checked. With no type 8 rows, the query leaves temp at
                // "0.00", so dTemp is zero.
                getDollarAmountUsingSQL(sqlStatement, new SqlParameter[] { new SqlParameter("@billing", billing), new SqlParameter("@uniqueID", uniqueID) }, ref temp, sType);

                    dTemp = Convert.ToDouble(temp);
                
                
                dLine = Convert.ToDouble(sLineAmt) + dTemp;
                // double.ToString may drop trailing zeros or show extra decimals; stringToCurrency
                // brings the text back to two rounded decimals.
                lineAllowOut = dLine.ToString();
                this.stringToCurrency(ref lineAllowOut);
                toReturn = true;
            }
            else
            {
                toReturn = false;
            }
            return toReturn;
        }
        /// <summary>
        /// Computes the bill's allowed amount as the sum of type 0 rows plus the sum of type 8
        /// rows, each limited to items whose charge line is printed. On input, sqlMsg carries the
        /// transaction type rather than a message. "SKIP01CHARGE" leaves out 0.01 charges, and
        /// "JUST01CHARGE" counts only those and skips the type 8 sum. billAllowOut starts at "0.00"
        /// and stays there if the first query fails.
        /// </summary>
        public Boolean getBillAllowChgMinusAdjSQL(string billing, ref string billAllowOut, ref string sqlMsg)
        {
            string sqlStatement;
            Boolean toReturn;
            string temp,sqlStatement2,sTranType;
            temp = null;
            string sBillAllow=null;
            string sType = "D";
            double dBill;
            double dTemp;
            double nResult;
            billAllowOut = "0.00";
            // sqlMsg is only read in this method and is never written.
            sTranType = sqlMsg;
            
            sqlStatement = "select   sum(bd.extended) as DollarAmountToGet  from [billing detail] bd " +
                    " inner join [transaction code] t on t.code = bd.[transaction code] " +
                    " inner join [billing detail] chg on chg.billing = bd.billing  " +
                    " and chg.item = bd.item and chg.[sub item] = 0 " +
                    " where   chg.[print detail] = 1 and bd.billing = @billing" + " and t.type = 0 ";
            if (sTranType == "SKIP01CHARGE")
            {
                sqlStatement = sqlStatement + "  and chg.Charge != 0.01 ";

            }
            if (sTranType == "JUST01CHARGE")
            {
                sqlStatement = sqlStatement + "  and chg.Charge = 0.01 ";

            }
            if (getDollarAmountUsingSQL(sqlStatement, new SqlParameter[] { new SqlParameter("@billing", billing) }, ref sBillAllow, sType))
            {
                if (sTranType == "JUST01CHARGE")
                {
                    temp = "0.00";
                }
                else
                {
                    // Every filter of this query sits in the inner join's condition, which selects
                    // the same rows as a WHERE clause would.
                    sqlStatement2 = "select   sum(bd.extended) as DollarAmountToGet from [billing detail] bd " +
                        " inner join [transaction code] t on t.code = bd.[transaction code] " +
                        " inner join [billing detail] chg on chg.billing = bd.billing  " +
                        " and chg.item = bd.item and chg.[sub item] = 0 and chg.[print detail] = 1 " +
                        " and bd.billing = @billing" + " and t.type = 8";

                    if (sTranType == "SKIP01CHARGE")
                    {
                        sqlStatement2 = sqlStatement2 + "  and chg.Charge != 0.01 ";

                    }

                    getDollarAmountUsingSQL(sqlStatement2, new SqlParameter[] { new SqlParameter("@billing", billing) }, ref temp, sType);
                }
                // temp is "0.00" for JUST01CHARGE or for an empty type 8 sum. For example, 250.00
                // plus -40.00 gives "210.00".
                dTemp = Convert.ToDouble(temp);
                dBill = Convert.ToDouble(sBillAllow);
                nResult = dBill + dTemp;
                billAllowOut = nResult.ToString();
                this.stringToCurrency(ref billAllowOut);
                toReturn = true;

            }
            else
            {
                toReturn = false;
            }
            return toReturn;
        }
        /// <summary>
        /// Returns one line's amount, chosen by sTranType. "D" and "COPAY" read group PR remittance
        /// rows for the bill and entry number, with reason code '1' or '3' respectively. "GETADJ"
        /// sums the item's ADJ rows. Any other value sums the payment types that sPrimInsPayOnly
        /// selects. Results other than "D" are sign-reversed. When the query yields nothing, the
        /// result falls back to goodBillPlusID.
        /// </summary>
        public Boolean getLinePaySQL(string billing, string uniqueID, ref string linePayOut, ref string sqlMsg, ref string sTranType, ref string sPrimInsPayOnly)
        {
            string sqlStatement;
            Boolean toReturn;
            string sType = "D";
            
            if (sTranType == "D")
            {
                // The CASE tests slot 6 first, so when several slots hold the code, only the
                // highest-numbered slot's absolute amount counts. Rows without the code contribute
                // 0, and max takes the largest value over all rows.
                sqlStatement = " select   max(  " +
                    " case when \"Reason Code 6\" = '1' then abs(\"Amount 6\"  ) " +
                    "  when \"Reason Code 5\" = '1' then abs(\"Amount 5\"  ) " +
                    "  when \"Reason Code 4\" = '1' then abs(\"Amount 4\"  ) " +
                    "  when \"Reason Code 3\" = '1' then abs(\"Amount 3\"  ) " +
                    "  when \"Reason Code 2\" = '1' then abs(\"Amount 2\"  ) " +
                "  when \"Reason Code 1\" = '1' then abs(\"Amount 1\"  ) " +
                "  else 0 end    ) as DollarAmountToGet " +

                    " from  \"Remittance Tracking - Transaction\" rt " +
                    " where \"Group Code\" = 'PR' and rt.\"Claim Number\" = @billing" +
                    "   and rt.\"Entry Number\" = @uniqueID";
            }
            else
                if (sTranType == "COPAY")
                {
                    sqlStatement = " select   max(  " +
                    " case when \"Reason Code 6\" = '3' then abs(\"Amount 6\"  ) " +
                    "  when \"Reason Code 5\" = '3' then abs(\"Amount 5\"  ) " +
                    "  when \"Reason Code 4\" = '3' then abs(\"Amount 4\"  ) " +
                    "  when \"Reason Code 3\" = '3' then abs(\"Amount 3\"  ) " +
                    "  when \"Reason Code 2\" = '3' then abs(\"Amount 2\"  ) " +
                "  when \"Reason Code 1\" = '3' then abs(\"Amount 1\"  ) " +
                "  else 0 end    ) as DollarAmountToGet " +

                        " from  \"Remittance Tracking - Transaction\" rt " +
                        " where \"Group Code\" = 'PR' and rt.\"Claim Number\" = @billing" +
                        "   and rt.\"Entry Number\" = @uniqueID";
                }
                else
                   if (sTranType == "GETADJ")
                    {

                        // Matches on the item of the given line, so every ADJ row on that item is
                        // summed, not only the row with this unique id.
                        sqlStatement = "select sum(extended) as DollarAmountToGet from \"billing detail\" " +
                            "  where \"transaction code\" = 'ADJ'"
                            + "   and billing = @billing" +
                            " and item = (select item from \"billing detail\" where \"unique id\" = @uniqueID" + ")";
                    }
                    else
                    {
                        // Joins through the where clause. The type lists match getBillPaidSQL's
                        // for the same sPrimInsPayOnly value.
                        sqlStatement = Convert.ToString("select sum(extended) as DollarAmountToGet from \"billing detail\", "
                        + " \"transaction code\" where \"transaction code\" = code and type in ");
                        if (sPrimInsPayOnly == "Y")
                            sqlStatement = sqlStatement + " (2,10) ";
                        else
                            if (sPrimInsPayOnly == "S")
                                sqlStatement = sqlStatement + " (6,11) ";
                            else
                                sqlStatement = sqlStatement + " (2,10,6,11, 9, 12) ";

                        sqlStatement = sqlStatement + 
                            " and billing = @billing" +
                            " and item = (select item from \"billing detail\" where \"unique id\" = @uniqueID" + ")";
                }

            
            if (getDollarAmountUsingSQL(sqlStatement, new SqlParameter[] { new SqlParameter("@billing", billing), new SqlParameter("@uniqueID", uniqueID) }, ref linePayOut, sType))
            {

                toReturn = true;

                if (sTranType == "D")
                {
                    // "D" amounts aren't sign-reversed, and the exact text "999999.99" makes the
                    // method return false.
                    if (linePayOut == "999999.99")
                    {
                        toReturn = false;
                    }
                }
                else
                {
                    if (!reverseCurrencySign(ref linePayOut))
                    {
                         toReturn = false;
                    }
                }
            }
            else
            {
                // check to see if it is a bill other than insurance coverage
                if (goodBillPlusID(billing, uniqueID, ref sqlMsg))
                {
                    toReturn = true;
                }
                else
                {
                    toReturn = false;
                }
            }
            return toReturn;
        }
        /// <summary>
        /// Reads the Code column of the first row of dbo.Address; without ORDER BY, the database
        /// decides which row comes first. The connection is opened unconditionally, with sqlMsg
        /// passed as the connection message. An empty table or a null Code returns false, with
        /// sqlMsg naming the statement.
        /// </summary>
        public Boolean getFirstAddress(ref string addressCode, ref string sqlMsg)
        {
            openLytecConn(ref sqlMsg);
            Boolean toReturn = false;
            

            string sqlStatement;
            sqlStatement = Convert.ToString("SELECT * FROM dbo.Address;");

            DataRow row;

            SqlDataAdapter adapter;
            DataSet ds;

            SqlCommand sqlCom = new SqlCommand(sqlStatement, conDatabase);
            ds = new DataSet("addressList");
            adapter = new SqlDataAdapter();
            adapter.SelectCommand = sqlCom;
            try
            {
                adapter.Fill(ds);
               // read rows
                row = ds.Tables[0].Rows[0];

                if (row.IsNull("Code") == true )
                {
                    throw new System.IndexOutOfRangeException("No Address");
                }

                addressCode = row["Code"] as string;

                toReturn = true;
            }
            catch (System.IndexOutOfRangeException)
            {
                toReturn = false;
                sqlMsg = "Could not execute SQL command: " + sqlStatement;
            }
                       

            finally
            {
            }

            return toReturn;
        }
        /// <summary>
        /// Flips the sign of a numeric string: "12.50" becomes "-12.50", "-3.00" becomes "3.00",
        /// and a value equal to zero is left unchanged. Text that doesn't parse as a double returns
        /// false and is left as it was.
        /// </summary>
        public Boolean reverseCurrencySign(ref string dollarString)
        {
            Boolean toReturn = true;
            try
            {
                double number;


                number = Convert.ToDouble(dollarString);
                if (number < 0)
                {
                    dollarString = dollarString.Replace("-", "");
                }
                else
                {
                    if (number > 0)
                        dollarString = dollarString.Insert(0, "-");


                }
            }
            catch(System.OverflowException)
            {
                System.Console.WriteLine("Conversion from String-to-double overflowed.");
                toReturn = false;
            }
            catch(System.FormatException)
            {
                System.Console.WriteLine("The String was not formatted as a double.");
                toReturn = false;
            }
            catch(System.ArgumentException)
            {
                System.Console.WriteLine("The String pointed to null.");
                toReturn = false;
            }


            return toReturn;
        }
        /// <summary>
        /// Checks that a bill has a printed detail line with the given CPT code. It throws
        /// IndexOutOfRangeException when the connection can't be opened. A missing bill returns
        /// false with goodBill's message. A bill without the code returns false with a message that
        /// starts with "OK".
        /// </summary>
        public Boolean findProcedureInBill(string billing, string proced, ref string sqlMsg)
        {
            string connMsg = null;
            if ((openConn == false) && (!(openLytecConn(ref connMsg))))
            {
                throw new System.IndexOutOfRangeException("Could not open database");
            }

            Boolean toReturn ;
            toReturn = false;

            if (goodBill(billing, ref sqlMsg) == false)
            {
                return toReturn;
            }
            string sqlStatement;
            sqlStatement = Convert.ToString("select billing from \"billing detail\" "
                    + " where billing = @billing and \"CPT code\" = @proced and \"print detail\" =  1" );

            SqlDataAdapter adapter;
            DataSet ds;

            SqlCommand sqlCom = new SqlCommand(sqlStatement, conDatabase);
            sqlCom.Parameters.Add(new SqlParameter("@billing", billing));
            sqlCom.Parameters.Add(new SqlParameter("@proced", proced));
            ds = new DataSet("goodBill");
            adapter = new SqlDataAdapter();
            adapter.SelectCommand = sqlCom;
            try
            {
                if (adapter.Fill(ds) == 0)
                {
                    throw new System.IndexOutOfRangeException("Could not load SQL result");
                }

                if (ds.Tables[0].Rows[0].IsNull("billing") == true)
                {
                    throw new System.IndexOutOfRangeException("OK Could not find Bill and Proc");
                }

                toReturn = true;

            }
            catch (System.IndexOutOfRangeException)
            {
                toReturn = false;
                sqlMsg = "OK Could not find Bill and Proc using SQL command: " + sqlStatement;
            }
            catch (System.Data.SqlClient.SqlException)
            {
                toReturn = false;
                sqlMsg = "Could not read database using SQL command: " + sqlStatement;
            }

            finally
            {
            }

            return toReturn;
        }
        /// <summary>
        /// Returns, as text, the number of printed charge lines (sub item 0) on the bill minus the
        /// number of printed lines carrying the custom field with table type 5 and sort order 2.
        /// Example: 4 printed charge lines, 3 of them with the field, give "1". A result of "0"
        /// sends getBillPaidSQL to the custom-field sum. Any failure returns "-1".
        /// </summary>
        private string getNumberOfLinesWithoutCustom2UsingSQL(string sBillNo,string sTranType)
        {
            string sqlStatement;
            string connMsg = null;
            string toReturn = "0";

            sqlStatement = "select  (select count(*) from [billing detail] bd2 where bd2.[sub item] = 0 " +
                            "and bd2.[print detail] = 1 ";

            // SKIP01CHARGE drops 0.01 charges from the charge-line count in the subquery.
            if (sTranType == "SKIP01CHARGE")
            {
                sqlStatement = sqlStatement + " and bd2.Charge != 0.01 ";
            }
            // @billNo appears in both the subquery and the outer query; one parameter serves both.
            sqlStatement = sqlStatement + " and bd2.billing = @billNo" + ") - count(*) as notCustPaid from [billing detail] bd " +
                            "inner join [bill detail custom field] bdc  on bd.[unique id] = bdc.[id] " +
                            "inner join [custom field definition]cfd on cfd.[field id] = bdc.[field id] " +
                            "where bd.billing = @billNo" + " and bd.[print detail] = 1 and cfd.[table type]  = 5  and cfd.[sort order] = 2 ";
            // A failed open returns "-1", the same value as a query failure.
            if ((openConn == false) && (!(openLytecConn(ref connMsg))))
            {
                return "-1";
            }
            DataSet ds;
            SqlDataAdapter adapter;
            SqlCommand sqlCom = new SqlCommand(sqlStatement, conDatabase);
            sqlCom.Parameters.Add(new SqlParameter("@billNo", sBillNo));
            ds = new DataSet("notCustPaid");
            adapter = new SqlDataAdapter();
            adapter.SelectCommand = sqlCom;

            try
            {

                adapter.Fill(ds);

                if (ds.Tables[0].Rows[0].IsNull("notCustPaid") == true)
                {
                    throw new System.IndexOutOfRangeException("Could not find count of custom paid");
                }
                //read rows
                toReturn = ds.Tables[0].Rows[0]["notCustPaid"].ToString();
                

            }
            catch (System.IndexOutOfRangeException)
            {
                toReturn = "-1";
            }
            catch (System.Data.SqlClient.SqlException)
            {
                toReturn = "-1";
            }

            finally
            {
            }

            return toReturn;
        }
        

        #endregion
        #region  IDisposable Members

        /// <summary>
        /// The connection is closed through myFinalize only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                myFinalize();
        }


        /// <summary>
        /// Closes the connection if it is open, then tells the runtime that no finalization is
        /// needed for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
