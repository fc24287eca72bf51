/*
 * Defines the practice-level settings page that the Windows Forms PropertyGrid reads through
 * attributes. Every public property is a string that reads and writes through the inherited
 * getValue and setValue, keyed by a literal equal to the property's own name. Category groups each
 * setting under a numbered heading, DisplayName gives the row label and Description the help text,
 * and none of these changes what gets stored. Editor attributes attach folder or file pickers to
 * the path settings, and TypeConverter attributes hand the grid's conversion of selected rows to
 * ValueConverter. No property keeps a field of its own, so all state lives wherever the base class
 * keeps its values, and the properties can be read and written in any order.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using FileNameEditorNamespace;

namespace Maintenance
{
    /// <summary>
    /// Adds no fields or logic to Category; each property is a thin pass-through. Adding a setting
    /// means a new property with its own attribute block and one key string used identically in
    /// both accessors.
    /// </summary>
    class CategoryPractice : Category
    {
        #region General Settings fields
        //1 General settings
        [Category("1 General Settings"),
        DisplayName("Contact Name *"),
        Description("The name the insurance should contact if there are any problems with the claims")]
        public string contactname
        {
            // Returns whatever the base class holds under "contactname". The setter must use the
            // same literal, otherwise values would be written under one key and read from another.
            get
            {
                return getValue("contactname");
            }
            set
            {
                // Forwards the edited text unchanged, with no trimming, length check or
                // required-field check. The asterisk in the label is only display text, and this
                // class itself enforces nothing.
                setValue("contactname", value);
            }
        }

        /// <summary>
        /// Stored as free text like the contact name. The property does not parse or format the
        /// number.
        /// </summary>
        [Category("1 General Settings"),
        DisplayName("Contact Phone *"),
        Description("The phone number the insurance should contact if there are any problems with the claims.")]
        public string contactphone
        {
            get
            {
                return getValue("contactphone");
            }
            set
            {
                setValue("contactphone", value);
            }
        }

        /// <summary>
        /// The key is the bare word "name", and getValue and setValue look values up by that key
        /// rather than by the DisplayName the user sees. Editing the label is harmless, but editing
        /// the literal changes which value is read.
        /// </summary>
        [Category("1 General Settings"),
        DisplayName("config name for screen *"),
        Description("This name will appear at the top of the screen when you choose this config")]
        public string name
        {
            get
            {
                return getValue("name");
            }
            set
            {
                setValue("name", value);
            }
        }

        /// <summary>
        /// Kept under its own key, independent of the screen name above. Setting one does not fill
        /// in the other.
        /// </summary>
        [Category("1 General Settings"),
        DisplayName("Name to appear at the top of reports"),
        Description("This name will appear at the top of reports")]
        public string rptname
        {
            get
            {
                return getValue("rptname");
            }
            set
            {
                setValue("rptname", value);
            }
        }

        /// <summary>
        /// The grid reads the category text as sorting text. Single-digit prefixes "1" to "8" keep
        /// the headings in numeric order, but a heading starting with "10" would sort before "2".
        /// FolderNameEditor adds a button that opens a folder browser, and the chosen path comes
        /// back as a plain string.
        /// </summary>
        [Category("1 General Settings"),
        DisplayName("ClaimMaster Base Path *"),
        Description("Select your claimsdata folder (not the folder above it)"),
        Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
        public string cmbasepath
        {
            get
            {
                return getValue("cmbasepath");
            }
            set
            {
                // A path typed directly into the grid reaches this setter the same way as one
                // picked in the browser, and it is not checked for existence.
                setValue("cmbasepath", value);
            }
        }

        /// <summary>
        /// Free text with no converter or editor, so the grid shows a plain text box.
        /// </summary>
        [Category("1 General Settings"),
        DisplayName("Submitter name *"),
        Description("must match your license")]
        public string submitter_name
        {
            get
            {
                return getValue("submitter_name");
            }
            set
            {
                setValue("submitter_name", value);
            }
        }

        /// <summary>
        /// Held as a string, so leading zeros or letters in an assigned ID survive exactly as
        /// typed.
        /// </summary>
        [Category("1 General Settings"),
        DisplayName("Your electronic submitter ID *"),
        Description("assigned by insurance company to identify your submission for GS02 and will be used for ISA06")]
        public string sendid_isa06
        {
            get
            {
                return getValue("sendid_isa06");
            }
            set
            {
                setValue("sendid_isa06", value);
            }
        }

        /// <summary>
        /// The grid label speaks of a modem, but the value is stored under "sentbyclaimmaster", so
        /// code reading the setting must use that key. Per the description, it holds Y or N as text
        /// rather than a bool, and ValueConverter governs how the grid converts it.
        /// </summary>
        [Category("1 General Settings"),
        DisplayName("Sent by modem? *"),
		TypeConverter(typeof(ValueConverter)),
        Description("Y = Claim is sent via modem; N = Claim sent via internet")]
        public string sentbyclaimmaster
        {
            get
            {
                return getValue("sentbyclaimmaster");
            }
            set
            {
                setValue("sentbyclaimmaster", value);
            }
        }

        /// <summary>
        /// Another folder setting. As with the base path, only the selected or typed path string is
        /// stored, with no trailing separator added or removed here.
        /// </summary>
        [Category("1 General Settings"),
        DisplayName("Lytec billing file folder *"),
        Description("enter the folder that holds the lytec billing file. It is usually your lytec program folder"),
        Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
        public string billfiledir
        {
            get
            {
                return getValue("billfiledir");
            }
            set
            {
                setValue("billfiledir", value);
            }
        }
        
		/// <summary>
		/// Uses tab indentation unlike its neighbours, which has no effect. Like the other
		/// converter-backed rows, its stored form is whatever string ValueConverter hands to the
		/// setter.
		/// </summary>
		[Category("1 General Settings"),
		DisplayName("ClaimMaster Version *"),
		TypeConverter(typeof(ValueConverter)),
		Description("This controls where CM will expect your Lytec  information")]
		public string versionsetting
		{
			get
			{
				return getValue("versionsetting");
			}
			set
			{
				setValue("versionsetting", value);
			}
		}

        /// <summary>
        /// Blank is a meaningful value here: per the description it turns off the practice-name
        /// check. This setter forwards an empty string to setValue like any other text.
        /// </summary>
        [Category("1 General Settings"),
        DisplayName("portion of Lytec Practice Name "), 
        Description("If you leave this blank, CM wont validate that you are processing the correct practice. You can enter only a portion of the Lytec practice name. Do not include any special characters. ")]
        public string practicename
        {
            get
            {
                return getValue("practicename");
            }
            set
            {
                setValue("practicename", value);
            }
        }

        /// <summary>
        /// The description expects a single letter, but with no converter or editor the grid
        /// accepts any string, including longer text or an empty value.
        /// </summary>
        [Category("1 General Settings"), 
        DisplayName("Facility Code Qualifier"), 
        Description("B for physician and A for clinic. B = Place of service from FAO record of EMCNSF A = Uniform Billing Claim Form Bill Type")]
        public string faccodequalif
        {
            get
            {
                return getValue("faccodequalif");
            }
            set
            {
                setValue("faccodequalif", value);
            }
        }

        /// <summary>
        /// As with the qualifier above, only the user's typing limits the value. A clinic is
        /// described as leaving it blank.
        /// </summary>
        [Category("1 General Settings"),
        DisplayName("Patient Signature Source"),
        Description("Physician: P = signature generated by provider because patient was not physically present for services. Clinic: blank")]
        public string patsigsource
        {
            get
            {
                return getValue("patsigsource");
            }
            set
            {
                setValue("patsigsource", value);
            }
        }
        #endregion

        #region 2 claims through the Internet settings
        /// <summary>
        /// The file editor opens a file dialog from the grid. The folder and file name together are
        /// stored as one string under "claimsfilename".
        /// </summary>
        [Category("2 Claims Sent through the internet"),
        DisplayName("transmission folder and filename"),
        Description("Enter the filename and path that you want ClaimMaster to place your claim file that you will send to the insurance company"),
        Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        public string claimsfilename
        {
            get
            {
                return getValue("claimsfilename");
            }
            set
            {
                setValue("claimsfilename", value);
            }
        }

        /// <summary>
        /// Folder setting for downloads, stored as a single path string with the same unchecked
        /// behaviour as the other folder rows.
        /// </summary>
        [Category("2 Claims Sent through the internet"),
        DisplayName("download folder "),
        Description("Enter the folder you want to use for saving downloads from the insurance company"),
        Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
        public string downloaddir
        {
            get
            {
                return getValue("downloaddir");
            }
            set
            {
                setValue("downloaddir", value);
            }
        }

        /// <summary>
        /// Unlike the two path settings above, this row has a converter instead of an editor. The
        /// grid's editing of it depends on ValueConverter rather than a dialog, and per the
        /// description it may stay empty.
        /// </summary>
        [Category("2 Claims Sent through the internet"),
        DisplayName("web site to send claims"),
        Description("Enter the website that you will use to upload claims. For Ivans, you don't need to enter anything. "),
        TypeConverter(typeof(ValueConverter))]  //converter to show place  to upload claims
        public string webconnect
        {
            get
            {
                return getValue("webconnect");
            }
            set
            {
                setValue("webconnect", value);
            }
        }
        #endregion 2 claims through the Internet settings

        #region 3 Auto Posting ERA settings
        /// <summary>
        /// TypeConverter is listed before DisplayName here, unlike some neighbours. Attribute order
        /// has no effect because the grid looks each attribute up by type.
        /// </summary>
        [Category("3 Auto Posting ERA Settings"),
		TypeConverter(typeof(ValueConverter)),
        DisplayName("CLM01 Value *"),
        Description("If medicaid, then MCAIDREFEA, otherwise PATCODE; If paper EOB, select what you want to see on your EOB.")]
        public string clm01value
        {
            get
            {
                return getValue("clm01value");
            }
            set
            {
                setValue("clm01value", value);
            }
        }

        /// <summary>
        /// Converter-backed like the CLM01 setting. The key "ref6rvalue" is what later reads must
        /// use, not the "REF6R" wording in the label.
        /// </summary>
        [Category("3 Auto Posting ERA Settings"),
        DisplayName("REF6R value (usually ref6r2006) *"),
        Description("Lytec2006 and above use REF6R2006, otherwise use REF6RNORMAL; If paper EOB, select what you want to see on your eob"),
		TypeConverter(typeof(ValueConverter))]
        public string ref6rvalue
        {
            get
            {
                return getValue("ref6rvalue");
            }
            set
            {
                setValue("ref6rvalue", value);
            }
        }

        /// <summary>
        /// The label names a usual value, but no default is set in this class. An unset key returns
        /// whatever getValue gives for a missing entry.
        /// </summary>
        [Category("3 Auto Posting ERA Settings"),
        DisplayName("REFEA value (billno) *"),
        Description("usually this is set to billno"),
		TypeConverter(typeof(ValueConverter))]
        public string refeavalue
        {
            get
            {
                return getValue("refeavalue");
            }
            set
            {
                setValue("refeavalue", value);
            }
        }
        #endregion 3 Auto Posting ERA settings

        #region 4 Secondary claim settings
        /// <summary>
        /// Works together with primpayorid below: per the descriptions, Y means one insurance is
        /// always primary and primpayorid names it. The class does not link the two, so primpayorid
        /// keeps its value even when this is switched to N.
        /// </summary>
        [Category("4 Secondary claim Settings"),
        DisplayName("Use the primary payor id? *"),
		TypeConverter(typeof(ValueConverter)),
        Description("Y = only one insurance is ever primary;  N = medical billing system will determine primary insurance")]
        public string useprimpayorid
        {
            get
            {
                return getValue("useprimpayorid");
            }
            set
            {
                setValue("useprimpayorid", value);
            }
        }

        /// <summary>
        /// Only meaningful when the setting above is Y. Its value is stored regardless of that
        /// flag.
        /// </summary>
        [Category("4 Secondary claim Settings"),
		TypeConverter(typeof(ValueConverter)),
        DisplayName("payor id of insurance that is always primary"),
        Description("enter the insurance that is always primary when this config's insurance is secondary")]
        public string primpayorid
        {
            get
            {
                return getValue("primpayorid");
            }
            set
            {
                setValue("primpayorid", value);
            }
        }

        /// <summary>
        /// A rate held as text with no converter. The setter does not check that it parses as a
        /// number, so "80" and "0.80" are both stored as typed, and whatever reads the rate has to
        /// decide the format.
        /// </summary>
        [Category("4 Secondary claim Settings"),
        DisplayName("normal primary pay rate *"),
        Description("rate that the primary usually pays")]
        public string inspayrate
        {
            get
            {
                return getValue("inspayrate");
            }
            set
            {
                setValue("inspayrate", value);
            }
        }

        /// <summary>
        /// Y/N flag stored as text through ValueConverter. The deductible rule it describes is not
        /// applied anywhere in this class.
        /// </summary>
        [Category("4 Secondary claim Settings"),
		TypeConverter(typeof(ValueConverter)),
        DisplayName("Primary paid 0 without custom allowed means a deductible was applied"),
        Description("Y = Whenever the primary pays zero assume a deductible was the cause; N = pay zero does not imply deductible")]
        public string secpayzeroisdeduct
        {
            get
            {
                return getValue("secpayzeroisdeduct");
            }
            set
            {
                setValue("secpayzeroisdeduct", value);
            }    
        }
        
        /// <summary>
        /// Another text flag. It only affects behaviour where other code reads "totpayasline1".
        /// </summary>
        [Category("4 Secondary claim Settings"),
        TypeConverter(typeof(ValueConverter)),
        DisplayName("Use claim payment as first line payment unless overridden"),
        Description("Y = If no override on the claim payment, use the total claim payment as the first line payment")]
        public string totpayasline1
        {
            get
            {
                return getValue("totpayasline1");
            }
            set
            {
                setValue("totpayasline1", value);
            }
        }
        #endregion 4 Secondary claim settings

        #region 5 Medicare secondary
        /// <summary>
        /// The only setting under the "5 Medicare Secondary only" heading, so that group shows a
        /// single row.
        /// </summary>
        [Category("5 Medicare Secondary only"),
		TypeConverter(typeof(ValueConverter)),
        DisplayName("reason medicare is secondary"),
        Description("Enter the default reason that medicare is secondary")]
        public string reasonsec
        {
            get
            {
                return getValue("reasonsec");
            }
            set
            {
                setValue("reasonsec", value);
            }    
        }
        #endregion

        #region 6 Medicaid settings
        /// <summary>
        /// Paired with ninetyday2: per the description, this primary default also covers secondary
        /// claims when no secondary default is set. The two are stored under separate keys, and
        /// nothing here copies one into the other.
        /// </summary>
        [Category("6 Medicaid Settings"),
        DisplayName("90 day primary default indicator"),
		TypeConverter(typeof(ValueConverter)),
        Description("default 90 day primary indicator. This will be stamped for all primary claims over 90 days (and all claims if there is no secondary 90 day default). Override on claim for a different indicator")]
        public string ninetyday
        {
            get
            {
                return getValue("ninetyday");
            }
            set
            {
                setValue("ninetyday", value);
            }
        }

        /// <summary>
        /// Independent of the primary indicator above. Leaving it empty is the case the primary
        /// setting's description refers to.
        /// </summary>
        [Category("6 Medicaid Settings"),
        DisplayName("90 day secondary default indicator"),
		TypeConverter(typeof(ValueConverter)),
        Description("default 90 day secondary indicator. This will be stamped for all secondary claims over 90 days. Override on claim for a different indicator")]
        public string ninetyday2
        {
            get
            {
                return getValue("ninetyday2");
            }
            set
            {
                setValue("ninetyday2", value);
            }
        }

        /// <summary>
        /// Plain text with no converter. This property only stores the code, and nothing here tests
        /// insurance custom field 2.
        /// </summary>
        [Category("6 Medicaid Settings"),
        DisplayName("SA exception code (used with SA7)"),
        Description("When insurance custom field 2 is SA7, the SA Exception code entered here will be used on every claim.")]
        public string saexcp
        {
            get
            {
                return getValue("saexcp");
            }
            set
            {
                setValue("saexcp", value);
            }    
        }

        /// <summary>
        /// Short key "loc". Any code reading the locator must use exactly this literal.
        /// </summary>
        [Category("6 Medicaid Settings"),
        DisplayName("medicaid locator code"),
        Description("default locator used only for atypical providers with no npi licenses")]
        public string loc
        {
            get
            {
                return getValue("loc");
            }
            set
            {
                setValue("loc", value);
            }    
        }

        /// <summary>
        /// FileNameEditorOverride, imported through FileNameEditorNamespace, is the file picker for
        /// all three table settings (factbl, nonpitbl, proctbl). The claims file uses
        /// FileNameEditor instead.
        /// </summary>
        [Category("6 Medicaid Settings"),
        DisplayName("facility tablename"),
        Description("facility table to help define locator code. Only used for atypical providers with no npi license"),
        Editor(typeof(FileNameEditorOverride), typeof(UITypeEditor))]
        public string factbl
        {
            get
            {
                return getValue("factbl");
            }
            set
            {
                setValue("factbl", value);
            }
        }

        /// <summary>
        /// Uses the same override editor as the facility table. The chosen file name is stored as
        /// one string.
        /// </summary>
        [Category("6 Medicaid Settings"),
        DisplayName("Tablename to handle nonpi"),
        Description("No NPI table; requires license"),
        Editor(typeof(FileNameEditorOverride), typeof(UITypeEditor))]
        public string nonpitbl
        {
            get
            {
                return getValue("nonpitbl");
            }
            set
            {
                setValue("nonpitbl", value);
            }
        }
        #endregion 6 Medicaid settings
        #region 7 Medicaid clinic settings

        /// <summary>
        /// Blank has a meaning per the description (use the code on the procedure). An empty string
        /// is forwarded like any other value.
        /// </summary>
        [Category("7 Medicaid Clinic Settings"),
        DisplayName("Revenue code"),
        Description("enter your contracted revenue code; leave blank if using revenue code on procedure")]
        public string revenuecode
        {
            get
            {
                return getValue("revenuecode");
            }
            set
            {
                setValue("revenuecode", value);
            }    
        }

        /// <summary>
        /// Stored as text, so a code such as 73 keeps its exact string form, and a code with a
        /// leading zero would keep that zero.
        /// </summary>
        [Category("7 Medicaid Clinic Settings"),
        DisplayName("medicaid clinic default place of service"),
        Description("Enter the medicaid place of service for this location. 73 is a free standing clinic. ")]
        public string pos
        {
            get
            {
                return getValue("pos");
            }
            set
            {
                setValue("pos", value);
            }    
        }

        /// <summary>
        /// Y/N text through ValueConverter. The Billing Custom 6 source named in the description is
        /// not read here.
        /// </summary>
        [Category("7 Medicaid Clinic Settings"),
        DisplayName("Use Frequency Code"), 
        Description("Y = you want to use the Frequency Code from Billing Custom 6, for all non-void or adjustments"),
		TypeConverter(typeof(ValueConverter))]
        public string frequencycode
        {
            get
            {
                return getValue("frequencycode");
            }
            set
            {
                setValue("frequencycode", value);
            }
        }

        /// <summary>
        /// Per its description, this flag only takes effect together with the patient type in
        /// primwocontpttype. The class stores the two separately and does not check that both are
        /// filled.
        /// </summary>
        [Category("7 Medicaid Clinic Settings"),
		TypeConverter(typeof(ValueConverter)),
        DisplayName("can primary have no contract?"),
        Description("Check this box if  a certain patient type has secondary claims for Medicaid do not have a contract with a primary insurance.  (This only takes effect when you also fill in the patient type next to the check mark.)")]
        public string primwocontyn
        {
            get
            {
                return getValue("primwocontyn");
            }
            set
            {
                setValue("primwocontyn", value);
            }    
        }

        /// <summary>
        /// Plain text partner of the flag above. An empty value is stored without complaint even
        /// when the flag is set.
        /// </summary>
        [Category("7 Medicaid Clinic Settings"),
        DisplayName("patient type that can have no contract"),
        Description("The clinic is not contracted with any other insurance for this patient type. Please verify with Medicaid that all patients of this type should have adjustment reason 38. ")]
        public string primwocontpttype
        {
            get
            {
                return getValue("primwocontpttype");
            }
            set
            {
                setValue("primwocontpttype", value);
            }    
        }
        
        /// <summary>
        /// Alternative to the rate replacement table below: per the descriptions, one fixed code
        /// goes here, or this stays blank and the table is used. Both can be filled at once, since
        /// nothing here prevents it.
        /// </summary>
        [Category("7 Medicaid Clinic Settings"),
        DisplayName("the only medicaid clinic rate you use "),
        Description("Enter a rate code here if you only ever use one rate code. Otherwise leave it blank")]
        public string onlyrate
        {
            get
            {
                return getValue("onlyrate");
            }
            set
            {
                setValue("onlyrate", value);
            }    
        }

        /// <summary>
        /// File picked through the override editor. The five rate match settings that follow
        /// describe which fields a rate must match.
        /// </summary>
        [Category("7 Medicaid Clinic Settings"),
        DisplayName("rate replacement table"),
        Description("If you use more than one rate code, you need to use this table"),
        Editor(typeof(FileNameEditorOverride), typeof(UITypeEditor))]
        public string proctbl //procedure table
        {
            get
            {
                return getValue("proctbl");
            }
            set
            {
                setValue("proctbl", value);
            }
        }

        /// <summary>
        /// The five match settings use separate keys, ratematch1 to ratematch5. Nothing combines
        /// them here, and the digit in the key and heading label is the only thing that orders
        /// them.
        /// </summary>
        [Category("7 Medicaid Clinic Settings"),
		TypeConverter(typeof(ValueConverter)),
        DisplayName("medicaid clinic rate match field 1"),
        Description("first field that the rate has to match  to choose a rate code")]
        public string ratematch1
        {
            get
            {
                return getValue("ratematch1");
            }
            set
            {
                setValue("ratematch1", value);
            }
        }

        /// <summary>
        /// Second of the five match keys, with the same converter and storage as the first.
        /// </summary>
        [Category("7 Medicaid Clinic Settings"),
		TypeConverter(typeof(ValueConverter)),
        DisplayName("medicaid clinic rate match field 2"),
        Description("second field that the rate has to match  to choose a rate code")]
        public string ratematch2
        {
            get
            {
                return getValue("ratematch2");
            }
            set
            {
                setValue("ratematch2", value);
            }
        }

        /// <summary>
        /// Third match key. Renaming any of the five keys would break the numbered sequence other
        /// code may expect.
        /// </summary>
        [Category("7 Medicaid Clinic Settings"),
		TypeConverter(typeof(ValueConverter)),
        DisplayName("medicaid clinic rate match field 3"),
        Description("third field that the rate has to match  to choose a rate code")]
        public string ratematch3
        {
            get
            {
                return getValue("ratematch3");
            }
            set
            {
                setValue("ratematch3", value);
            }
        }

        /// <summary>
        /// Fourth match key, handled identically to the others.
        /// </summary>
        [Category("7 Medicaid Clinic Settings"),
		TypeConverter(typeof(ValueConverter)),
        DisplayName("medicaid clinic rate match field 4"),
        Description("fourth field that the rate has to match  to choose a rate code")]
        public string ratematch4
        {
            get
            {
                return getValue("ratematch4");
            }
            set
            {
                setValue("ratematch4", value);
            }
        }

        /// <summary>
        /// Fifth and last match key. A sixth would need a new property with key "ratematch6".
        /// </summary>
        [Category("7 Medicaid Clinic Settings"),
		TypeConverter(typeof(ValueConverter)),
        DisplayName("medicaid clinic rate match field 5"),
        Description("fifth field that the rate has to match  to choose a rate code")]
        public string ratematch5
        {
            get
            {
                return getValue("ratematch5");
            }
            set
            {
                setValue("ratematch5", value);
            }
        }
        #endregion 7 Medicaid clinic settings
        #region 8 Alternate Physical Address
        /// <summary>
        /// The grid shows the Category text "8 Physical Address Override", not the region label,
        /// which only groups the source. Each address part is a separate key and none is required
        /// by this class.
        /// </summary>
        [Category("8 Physical Address Override"),
        DisplayName("Physical Address Name "),
        Description("Override the Lytec Physical Practice Name")]
        public string physicalName
        {
            get
            {
                return getValue("physicalName");
            }
            set
            {
                setValue("physicalName", value);
            }
        }
        /// <summary>
        /// First address line, stored as free text under "physicalAdd1".
        /// </summary>
        [Category("8 Physical Address Override"),
        DisplayName("Physical Address Line 1"),
        Description("Override the Lytec Physical Address Line 1")]
        public string physicalAdd1
        {
            get
            {
                return getValue("physicalAdd1");
            }
            set
            {
                setValue("physicalAdd1", value);
            }
        }
        [Category("8 Physical Address Override"),
        DisplayName("Physical Address Line 2"),
        Description("Override the Lytec Physical Address Line 2")]
        public string physicalAdd2
        {
            get
            {
                return getValue("physicalAdd2");
            }
            set
            {
                setValue("physicalAdd2", value);
            }
        }
        /// <summary>
        /// City text. Nothing here checks that it agrees with the state or zip.
        /// </summary>
        [Category("8 Physical Address Override"),
        DisplayName("Physical Address City"),
        Description("Override the Lytec Physical Address City")]
        public string physicalCity
        {
            get
            {
                return getValue("physicalCity");
            }
            set
            {
                setValue("physicalCity", value);
            }
        }
        /// <summary>
        /// State text with no converter, so any abbreviation or full name is accepted as typed.
        /// </summary>
        [Category("8 Physical Address Override"),
        DisplayName("Physical Address State"),
        Description("Override the Lytec Physical Address State")]
        public string physicalState
        {
            get
            {
                return getValue("physicalState");
            }
            set
            {
                setValue("physicalState", value);
            }
        }
        /// <summary>
        /// Zip held as a string, so leading zeros and a dash plus extension survive unchanged.
        /// </summary>
        [Category("8 Physical Address Override"),
        DisplayName("Physical Address Zip"),
        Description("Override the Lytec Physical Address Zip")]
        public string physicalZip
        {
            get
            {
                return getValue("physicalZip");
            }
            set
            {
                // Last setter in the class, forwarding to setValue exactly like every other
                // property.
                setValue("physicalZip", value);
            }
        }
        #endregion 8 Alternate Physical Address
    }
}
