/*
 * Exposes configuration values as editable string properties, and loads the lookup lists used to
 * choose which configuration to edit. CategoryTest and CategoryStandard derive from Category and
 * map each property onto a keyed value through the inherited getValue and setValue; attributes
 * supply the label, the group, the help text and, on many properties, ValueConverter. LoadConfig
 * reads four lookup tables from SQL Server through a CmSQLHandler into jagged string arrays. It
 * then answers key-to-name and name-to-key queries and checks whether a practice and insurance
 * pair already has configuration rows. load must run first, because it sets the shared connection
 * and fills the arrays that the getters, lookups and configExists rely on.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Management;

using System.Drawing.Printing;

using System.ComponentModel;
using System.Configuration.Install;

namespace Maintenance
{
    /// <summary>
    /// Detailed properties for editing each configuration value's validations.
    /// </summary> ///
    
    internal class CategoryTest : Category
    {
        /// <summary>
        /// CategoryTest has this single property, and it uses the same pattern as CategoryStandard:
        /// the value is read and written under the literal key test, and the accessors pass it
        /// through unchanged.
        /// </summary>
        [DisplayName("test flag *")]
		[Category("Test"), Description("If this is set to test, your claims will not be paid and you will receive no EOB")]
		[TypeConverter(typeof(ValueConverter))]
		public string test
		{
			get { return getValue("test");  }
			set { setValue("test", value);  }
		}
	 }
    /// <summary>
    /// Each property here is a string that forwards to getValue and setValue. The key is a separate
    /// string literal that matches the property name exactly, including case, as in DME and
    /// ICD10_Start. The literal, not the property name, selects the stored value, so renaming a
    /// property alone leaves it reading the old key. No accessor checks or converts the value.
    /// </summary>
    internal class CategoryStandard : Category
    {
        /// <summary>
        /// ansicomponent, ansielement and ansilineend each hold one delimiter as a string and share
        /// the System Control group; nothing in this class limits them to a single character or
        /// stops two of them from being equal.
        /// </summary>
        [DisplayName("component separator (usually *) *")]
        [Category("System Control"), Description("used for internal file control; specified by the insurance company")]

        [TypeConverter(typeof(ValueConverter))]
        public string ansicomponent
        {
            get { return getValue("ansicomponent"); }
            set { setValue("ansicomponent", value); }
        }
        [DisplayName("element separator (usually :) *")]
        [Category("System Control"), Description("used for internal file control; specified by the insurance company")]

        [TypeConverter(typeof(ValueConverter))]
        public string ansielement
        {
            get { return getValue("ansielement"); }
            set { setValue("ansielement", value); }
        }
        [DisplayName("end of line indicator(usually ~) *")]
        [Category("System Control"), Description("used for internal file control; specified by the insurance company")]

        [TypeConverter(typeof(ValueConverter))]
        public string ansilineend
        {
            get { return getValue("ansilineend"); }
            set { setValue("ansilineend", value); }
        }
        /// <summary>
        /// The double space in this DisplayName is shown as written, so the label in the grid keeps
        /// it.
        /// </summary>
        [DisplayName("error control  filename *")]
        [Category("System Control"), Description("The error control filename")]
    
        [TypeConverter(typeof(ValueConverter))]
        public string errctl
        {
            get { return getValue("errctl"); }
            set { setValue("errctl", value); }
        }
        /// <summary>
        /// The Y and N meanings given in descriptions like this one are help text only; the setter
        /// stores any string, including an empty one.
        /// </summary>
        [DisplayName("Durable Medical Equiptment claims only?")]
        [Category("Insurance Control"), Description("Y = All claims for this insurance are DME; default is N which means no DME claims")]

        [TypeConverter(typeof(ValueConverter))]
        public string DME
        {
            get { return getValue("DME"); }
            set { setValue("DME", value); }
        }
        [DisplayName("Use NPI *")]
        [Category("NPI Settings"), Description("Y= Use NPI (should always be Y)")]

        [TypeConverter(typeof(ValueConverter))]
        public string npi
        {
            get { return getValue("npi"); }
            set { setValue("npi", value); }
        }
        [DisplayName("Insurance does not accept adjustments")]
        [Category("Insurance Control"), Description("Y = Never create an adjustment regardless of custom 4 or Lytec orig ref number default N")]

        [TypeConverter(typeof(ValueConverter))]
        public string noadjallowed
        {
            get { return getValue("noadjallowed"); }
            set { setValue("noadjallowed", value); }
        }
        /// <summary>
        /// ICD10_Start has no TypeConverter, so the grid edits it as plain text, and this class
        /// never parses the date. Its group name "System Control " ends with a space. Groups are
        /// matched by exact string, so this property sits apart from the "System Control" group
        /// used by the separators and errctl.
        /// </summary>
        [DisplayName("Date to Start Using ICD 10")]
        [Category("System Control "), Description("claims with service dates earlier than this date will use ICD9, on or after will use ICD10")]

        public string ICD10_Start
        {
            get { return getValue("ICD10_Start"); }
            set { setValue("ICD10_Start", value); }
        }
        [DisplayName("Lytec report filename *")]
        [Category("Insurance Control"), Description("The filename that Lytec produces for this insurance")]

        [TypeConverter(typeof(ValueConverter))]
        public string ins_payor_name
        {
            get { return getValue("ins_payor_name"); }
            set { setValue("ins_payor_name", value); }
        }
        [DisplayName("insurance folder name *")]
        [Category("Insurance Control"), Description("The folder that will hold all the output files from claimmaster")]

        [TypeConverter(typeof(ValueConverter))]
        public string insdir
        {
            get { return getValue("insdir"); }
            set { setValue("insdir", value); }
        }
        [DisplayName("insurance payor id *")]
        [Category("Insurance Control"), Description("Insurance payor id")]

        [TypeConverter(typeof(ValueConverter))]
        public string inspayorid
        {
            get { return getValue("inspayorid"); }
            set { setValue("inspayorid", value); }
        }
        [DisplayName("cm insurance type *")]
        [Category("Insurance Control"), Description("ClaimMaster control insurance type")]

        [TypeConverter(typeof(ValueConverter))]
        public string instype
        {
            get { return getValue("instype"); }
            set { setValue("instype", value); }
        }
        /// <summary>
        /// Writing Category and Description as separate attributes has the same effect as the
        /// combined form used by the other properties.
        /// </summary>
        [DisplayName("new line table name")]
        [Category("System Control")]
        [Description("New line tablename")]
        public string newlinetbl
        {
            get { return getValue("newlinetbl"); }
            set { setValue("newlinetbl", value); }
        }
        /// <summary>
        /// onebatch, like the other Y/N-style flags, is kept as text rather than a bool, so callers
        /// compare it as a string.
        /// </summary>
        [DisplayName("send only one batch per transmission")]
        [Category("Insurance Control"), Description("Should always be yes. If no, then new testing must be done. Send as one batch (one BHT)")]
        [TypeConverter(typeof(ValueConverter))]
        public string onebatch
        {
            get { return getValue("onebatch"); }
            set { setValue("onebatch", value); }
        }
        [DisplayName("Put NPI in ref02 *")]
        [Category("NPI Settings"), Description("T = NPI & tax id (should always be T) ")]

        [TypeConverter(typeof(ValueConverter))]
        public string npiref
        {
            get { return getValue("npiref"); }
            set { setValue("npiref", value); }
        }
        [DisplayName("payor id prefix")]
        [Category("Insurance Control"), Description("prefix to insert before payor id")]

        public string prefix
        {
            get { return getValue("prefix"); }
            set { setValue("prefix", value); }
        }
        /// <summary>
        /// All three remittance properties (extracrlf, remitchartreplace, keepcasco) use the same
        /// trailing-space group string "Remittance System Control ", which is why they appear
        /// together.
        /// </summary>
        [DisplayName("ERA gets extra linefeed ")]
        [Category("Remittance System Control "), Description("1 = ClaimMaster should remove the extra carriage return that is sent by the insurance because Lytec ERA does not want it")]

        public string extracrlf
        {
            get { return getValue("extracrlf"); }
            set { setValue("extracrlf", value); }
        }
        [DisplayName("Put NPI in nm109 *")]
        [Category("NPI Settings"), Description("Y = Put NPI in NM109; should always be Y")]

        [TypeConverter(typeof(ValueConverter))]
        public string npinm109
        {
            get { return getValue("npinm109"); }
            set { setValue("npinm109", value); }
        }
        [DisplayName("taxonomy code")]
        [Category("Insurance Control"), Description("not used by claimmaster at this time")]

        public string taxonomy
        {
            get { return getValue("taxonomy"); }
            set { setValue("taxonomy", value); }
        }
        [DisplayName("provider license type control file  ")]
        [Category("Insurance Control"), Description("not currently used")]

        public string provlictypectl
        {
            get { return getValue("provlictypectl"); }
            set { setValue("provlictypectl", value); }
        }
        [DisplayName("provider table file")]
        [Category("Insurance Control"), Description("not currently used")]

        public string provtbl
        {
            get { return getValue("provtbl"); }
            set { setValue("provtbl", value); }
        }
        /// <summary>
        /// The key recname_NM109_40 mixes case, underscores and digits, and it must be kept
        /// character for character, as must recname_gs03, recname_isa08 and sendid_isa06_ovr below.
        /// </summary>
        [DisplayName("receiver name for NM109_40")]
        [Category("Insurance Control"), Description("will use receiver name of GS03 if you leave it blank; Availity ZMIXED; EMDEON Actual; WorkComp 200787505 ")]

        public string recname_NM109_40
        {
            get { return getValue("recname_NM109_40"); }
            set { setValue("recname_NM109_40", value); }
        }
        [DisplayName("Receiver ISA06 if different from Submitter ID - GS02 *")]
        [Category("Insurance Control"), Description("assigned by insurance company to identify your submission for ISA06, different from GS02")]

        public string sendid_isa06_ovr
        {
            get { return getValue("sendid_isa06_ovr"); }
            set { setValue("sendid_isa06_ovr", value); }
        }
        [DisplayName("replace chart number for remit")]
        [Category("Remittance System Control "), Description("Replace chart number using custom chart number logic")]

        [TypeConverter(typeof(ValueConverter))]
        public string remitchartreplace
        {
            get { return getValue("remitchartreplace"); }
            set { setValue("remitchartreplace", value); }
        }
        [DisplayName("receiver name for GS03 *")]
        [Category("Insurance Control"), Description("value provided by insurance company MMISNYDOH For Medicaid, NCHK for Availity, Workers Comp and Auto")]

        public string recname_gs03
        {
            get { return getValue("recname_gs03"); }
            set { setValue("recname_gs03", value); }
        }
        [DisplayName("receiver name for ISA08 *")]
        [Category("Insurance Control"), Description("value provided by insurance company; 5010 Medicaid is EMEDNYBAT; 4010 Medicaid is MMISNYDOH; 5010 BC is EMPIRENY; Availity is 030240928; Emdeon is 133052274")]

        public string recname_isa08
        {
            get { return getValue("recname_isa08"); }
            set { setValue("recname_isa08", value); }
        }
        [DisplayName("receiver type *")]
        [Category("Insurance Control"), Description("value provided by insurance company")]

        public string rectype
        {
            get { return getValue("rectype"); }
            set { setValue("rectype", value); }
        }
        [DisplayName("receiver short name *")]
        [Category("Insurance Control"), Description("value provided by insurance company")]

        public string recname_short
        {
            get { return getValue("recname_short"); }
            set { setValue("recname_short", value); }
        }
        [DisplayName("Report control file *")]
        [Category("System Control"), Description("Valid Report control file")]

        [TypeConverter(typeof(ValueConverter))]
        public string rptctl
        {
            get { return getValue("rptctl"); }
            set { setValue("rptctl", value); }
        }
        [DisplayName("Remittance keep CAS CO record ")]
        [Category("Remittance System Control "), Description("Keep the CAS segment's CO value")]

        [TypeConverter(typeof(ValueConverter))]
        public string keepcasco
        {
            get { return getValue("keepcasco"); }
            set { setValue("keepcasco", value); }
        }
        [DisplayName("sender type isa05 *")]
        [Category("Insurance Control"), Description("value provided by insurance company")]

        public string sendtype_isa05
        {
            get { return getValue("sendtype_isa05"); }
            set { setValue("sendtype_isa05", value); }
        }
        [DisplayName("Use ClaimMaster insurance payor ID on Primary PR? *")]
        [Category("Insurance Control"), Description("Y = Use this insurance payor id instead of the one entered in the billing system.")]
        [TypeConverter(typeof(ValueConverter))]
        public string useinspayorid
        {
            get { return getValue("useinspayorid"); }
            set { setValue("useinspayorid", value); }
        }
        [DisplayName("Use ClaimMaster insurance name on Primary PR?")]
        [Category("Insurance Control"), Description("Y = Use the receiver short name instead of the insurance name. Default is Y. WorkersComp should be N")]

        [TypeConverter(typeof(ValueConverter))]
        public string usecmpayorname
        {
            get { return getValue("usecmpayorname"); }
            set { setValue("usecmpayorname", value); }
        }
        [DisplayName("default provider id type")]
        [Category("Insurance Control"), Description("ex: medicaid 1D")]

        public string providtype
        {
            get { return getValue("providtype"); }
            set { setValue("providtype", value); }
        }
        /// <summary>
        /// Attribute order has no effect; placing TypeConverter before Category here behaves the
        /// same as in the other properties.
        /// </summary>
        [DisplayName("Specification ID *")]

        [TypeConverter(typeof(ValueConverter))]
        [Category("Insurance Control"), Description("If not clinic medicaid, set as professional. Choose 5010 after Jan 1 2012.")]
        public string specid
        {
            get { return getValue("specid"); }
            set { setValue("specid", value); }
        }
        /// <summary>
        /// soft and softvrs share the group "Billing Software ", trailing space included, so any
        /// new property meant for that group must copy the exact string.
        /// </summary>
        [DisplayName("Billling software")]
        [Category("Billing Software "), Description("Billing software name")]

        [TypeConverter(typeof(ValueConverter))]
        public string soft
        {
            get { return getValue("soft"); }
            set { setValue("soft", value); }
        }
        [DisplayName("Billing software version")]
        [Category("Billing Software "), Description("Billing software version number (ex: 2010, XE)")]

        public string softvrs
        {
            get { return getValue("softvrs"); }
            set { setValue("softvrs", value); }
        }
    }

    /// <summary>
    /// Caches database lookup lists for the maintenance screens and offers linear searches over
    /// them. Besides these searches, the one method here that queries the database again after load
    /// is configExists.
    /// </summary>
    internal class LoadConfig
    {
        /// <summary>
        /// Each array holds one row per database row. levels, insurances and practices hold {key,
        /// description}, and insforpractices holds {practice, insurance, insurance description}.
        /// All values are trimmed, and each array stays null until its loader succeeds.
        /// </summary>
        private string[][] levels, insurances, practices, insforpractices;
        /// <summary>
        /// The connection is set only in load and reused by configExists and each loader.
        /// </summary>
        private CmSQLHandler connection;

        /// <summary>
        /// The constructor does no work; until load is called, the arrays and the connection are
        /// null.
        /// </summary>
        public LoadConfig() { }

        /*
         * loads the levels, insurances, practices
         * 
         */
        public void load()
        {
            // The handler comes from CmSQLHandler.getHandler() on each call to load, so a repeated
            // load picks up whatever handler that call returns.
            connection = CmSQLHandler.getHandler();
            try
            {
                // This first connect serves as a reachability test. If it throws, load returns at
                // once and leaves every array as it was, so a failed first load is seen by callers
                // only as null arrays.
                connection.connect();
            }
            catch (Exception)
            {
                return;
            }

            // The loaders run in this fixed order. Each one connects and disconnects on its own,
            // and a SqlException in one propagates out of load, skipping the later loaders and the
            // disconnect below.
            loadLevels();
            loadInsurances();
            loadPractices();
            loadInsforPractices();
            // This closes the connection opened at the start of load, after the last loader has
            // already disconnected its own.
            connection.disconnect();
        }

        /// <summary>
        /// The getters return the cached arrays themselves, not copies, so a caller that changes an
        /// element changes what later lookups see.
        /// </summary>
        public string[][] getLevels()
        {
            return levels;
        }

        public string[][] getInsurances()
        {
            return insurances;
        }

        public string[][] getInsforPractices()
        {
            return insforpractices;
        }

        public string[][] getPractices()
        {
            return practices;
        }

        /*
         * Find and return the key for this name
         */

        public string getLevelKeyByName(string name)
        {
            // The search runs linearly over levels, matching the description column with ordinal,
            // case-sensitive ==. Because loaded values are trimmed, a name with surrounding spaces
            // never matches. When there are duplicate descriptions, the first row in query order
            // wins. For example, with levels {{"1","A"},{"2","B"}}, the name "B" returns "2" and
            // "b" returns "".
            foreach (string[] s in levels)
            {
                if (s[1] == name)
                {
                    return s[0];
                }
            }
            // "" means not found, but it is also the key of any row whose key column was NULL or
            // blank, so callers cannot tell the two cases apart by the result alone.
            return "";
        }

        /*
         * Returns the name based on key
         */

        public string getLevelNameByKey(string key)
        {
            // This is the reverse of getLevelKeyByName, matching column 0 and returning column 1.
            // The same first-match and empty-result rules apply.
            foreach (string[] s in levels)
            {
                if (s[0] == key)
                {
                    return s[1];
                }
            }
            return "";
        }

        /*
         * Find and return the key for this name
         */

        public string getInsuranceKeyByName(string name)
        {
            // This works like the level lookups but over insurances. Since that list is ordered by
            // description, the first match on a duplicate key is the one with the alphabetically
            // earliest description.
            foreach (string[] s in insurances)
            {
                if (s[1] == name)
                {
                    return s[0];
                }
            }
            return "";
        }

        /*
         * Returns the name based on key
         */

        public string getInsuranceNameByKey(string key)
        {
            foreach (string[] s in insurances)
            {
                if (s[0] == key)
                {
                    return s[1];
                }
            }
            return "";
        }

        /*
         * Find and return the key for this name
         */

        public string getPracticeKeyByName(string name)
        {
            // Practice lookups follow the same pattern over practices, which is also ordered by
            // description.
            foreach (string[] s in practices)
            {
                if (s[1] == name)
                {
                    return s[0];
                }
            }
            return "";
        }

        /*
         * Returns the name based on key
         */

        public string getPracticeNameByKey(string key)
        {
            foreach (string[] s in practices)
            {
                if (s[0] == key)
                {
                    return s[1];
                }
            }
            return "";
        }

        /*
         * Check to see if this practice & insurance config already exists
         */

        public bool configExists(string practiceIn, string insIn)
        {
            // The method runs a fresh query each time instead of using the cached insforpractices,
            // so it reflects rows added after load.
            DataSet ds = new DataSet("userdata");
            SqlDataAdapter da = new SqlDataAdapter();
            bool found = false;

            try
            {
                // The method uses the connection set by load, so load must have run first. A
                // connect failure returns false, which looks the same as "no configuration
                // exists".
                connection.connect();
            }
            catch (Exception)
            {
                return false;
            }

            // TOP 1 limits the result to at most one row, since only existence matters. The match
            // is on the exact ins and practice values passed in.
            string sql = "SELECT top 1 *  FROM ConfigValues where ins = @ins and practice = @practice";

            da.SelectCommand = new SqlCommand(sql, connection.getConnection());
            // Both values are sent as parameters, and a null argument is sent as an empty string,
            // so configExists(null, null) looks for rows whose ins and practice are empty.
            da.SelectCommand.Parameters.AddWithValue("@ins", insIn ?? "");
            da.SelectCommand.Parameters.AddWithValue("@practice", practiceIn ?? "");

            try
            {
                da.Fill(ds);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    found = true;
                }
            }
            catch (SqlException e)
            {
                // On a query error the connection is closed before the exception is rethrown, so
                // the caller sees the SqlException and nothing stays open from this call.
                connection.disconnect();
                throw e;
            }

            connection.disconnect();
            return found;
        }

        /*
         * Load the levels
         */

        private void loadLevels()
        {
            // Each loader connects by itself and returns quietly if that fails. Its array then
            // keeps its previous value, which is null on a first load, while the other loaders
            // still run.
            try
            {
                connection.connect();
            }
            catch (Exception)
            {
                return;
            }

            DataSet ds = new DataSet("userdata");
            SqlDataAdapter da = new SqlDataAdapter();
            string[] info;

            // This query has no ORDER BY, so levels follow whatever order the server returns,
            // unlike the other three lists.
            string sql = "SELECT configLevel, descr FROM ConfigLevel";

            da.SelectCommand = new SqlCommand(sql, connection.getConnection());

            try
            {
                da.Fill(ds);
                // The array is sized to the exact row count, so an empty table gives a zero-length
                // array, not null, and the lookups over it return "".
                levels = new string[ds.Tables[0].Rows.Count][];
                for (int i = 0; i < ds.Tables[0].Rows.Count; ++i)
                {
                    info = new string[2];
                    // ToString on a DBNull value gives "", so NULL columns become empty strings.
                    // Trim then removes padding from the fixed-width columns, which is why the
                    // lookups need trimmed input.
                    info[0] = ds.Tables[0].Rows[i][0].ToString().Trim();
                    info[1] = ds.Tables[0].Rows[i][1].ToString().Trim();
                    levels[i] = info;
                }
            }
            catch (SqlException e)
            {
                connection.disconnect();
                throw e;
            }

            connection.disconnect();
        }

        /*
         * Load the insurances
         */

        private void loadInsurances()
        {
            try
            {
                connection.connect();
            }
            catch (Exception)
            {
                return;
            }

            DataSet ds = new DataSet("userdata");
            SqlDataAdapter da = new SqlDataAdapter();
            string[] info;

            // Rows are ordered by description, so callers that fill a list straight from
            // insurances get them alphabetically.
            string sql = "SELECT Ins, Description FROM CmINS order by description";

            da.SelectCommand = new SqlCommand(sql, connection.getConnection());

            try
            {
                da.Fill(ds);
                insurances = new string[ds.Tables[0].Rows.Count][];
                for (int i = 0; i < ds.Tables[0].Rows.Count; ++i)
                {
                    info = new string[2];
                    info[0] = ds.Tables[0].Rows[i][0].ToString().Trim();
                    info[1] = ds.Tables[0].Rows[i][1].ToString().Trim();
                    insurances[i] = info;
                }
            }
            catch (SqlException e)
            {
                connection.disconnect();
                throw e;
            }

            connection.disconnect();
        }

        /*
         * Load the insurances for practices
         */

        private void loadInsforPractices()
        {
            try
            {
                connection.connect();
            }
            catch (Exception)
            {
                return;
            }

            DataSet ds = new DataSet("userdata");
            SqlDataAdapter da = new SqlDataAdapter();
            string[] info;

            // The query joins configvalues to CmIns to produce each distinct (practice, insurance,
            // description) combination that has at least one configuration row. One insurance
            // appears once per practice that uses it, and insurances without a CmIns match are
            // left out.
            string sql = @"SELECT distinct Practice, configvalues.Ins, Description 
  FROM configvalues , CmIns 
  where CmIns.ins = configvalues.ins 
  order by description";

            da.SelectCommand = new SqlCommand(sql, connection.getConnection());

            try
            {
                da.Fill(ds);
                insforpractices = new string[ds.Tables[0].Rows.Count][];
                for (int i = 0; i < ds.Tables[0].Rows.Count; ++i)
                {
                    // Column order follows the SELECT: practice key, insurance key, then the
                    // insurance description from CmIns.
                    info = new string[3];
                    info[0] = ds.Tables[0].Rows[i][0].ToString().Trim();
                    info[1] = ds.Tables[0].Rows[i][1].ToString().Trim();
                    info[2] = ds.Tables[0].Rows[i][2].ToString().Trim();
                    insforpractices[i] = info;
                }
            }
            catch (SqlException e)
            {
                connection.disconnect();
                throw e;
            }

            connection.disconnect();
        }

        /*
         * Load the practices
         */

        private void loadPractices()
        {
            try
            {
                connection.connect();
            }
            catch (Exception)
            {
                return;
            }

            DataSet ds = new DataSet("userdata");
            SqlDataAdapter da = new SqlDataAdapter();
            string[] info;

            // Practices are ordered by description, the same as insurances, so a name lookup on
            // duplicates returns the alphabetically first entry.
            string sql = "SELECT Practice, Description FROM Practice order by description";

            da.SelectCommand = new SqlCommand(sql, connection.getConnection());

            try
            {
                da.Fill(ds);
                practices = new string[ds.Tables[0].Rows.Count][];
                for (int i = 0; i < ds.Tables[0].Rows.Count; ++i)
                {
                    info = new string[2];
                    info[0] = ds.Tables[0].Rows[i][0].ToString().Trim();
                    info[1] = ds.Tables[0].Rows[i][1].ToString().Trim();
                    practices[i] = info;
                }
            }
            catch (SqlException e)
            {
                connection.disconnect();
                throw e;
            }

            connection.disconnect();
        }
    }
}
