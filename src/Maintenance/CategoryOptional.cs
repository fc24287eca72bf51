/*
 * Exposes optional claim-processing settings as string properties that a Windows Forms property
 * grid can show and edit, grouped into SQL payment, modem, general, secondary payment and
 * replacement-control sections. Each getter calls the inherited getValue and each setter calls
 * setValue, both with a literal key that matches the property's own name, so the base class
 * decides where values live and how they persist. The attributes shape only the presentation:
 * DisplayName and Description set the grid's label and help text, most properties carry the
 * ValueConverter type converter, and Editor attributes attach file pickers to the table-name
 * settings.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using FileNameEditorNamespace;

namespace Maintenance
{
	/// <summary>
	/// Holds no state of its own; every value goes through the base class by key. Two properties
	/// using the same key string would share one value, and changing a key literal points the
	/// property at a different stored setting while the grid label stays the same.
	/// </summary>
	internal class CategoryOptional : Category
	{
		/// <summary>
		/// Has no TypeConverter attribute, so the grid edits it as free text; any filename string,
		/// including an empty one, is passed to setValue without a check here.
		/// </summary>
		[Category("SQL Payment settings")]
		[Description("Entering a comma separated Remit Report Filename will override remittance reporting")]
		[DisplayName("Comma Separated Remit Report Control File")]
		public string commaSepRemitRpt 
		{
			get {  return getValue("commaSepRemitRpt");				}
			set {  setValue("commaSepRemitRpt", value);				}
		}
		/// <summary>
		/// Settings documented as Y or N are still plain strings, and this class does not check the
		/// value before passing it to setValue.
		/// </summary>
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = Skip .01 charges and associated payments. Default is N.  ")]
		[DisplayName("Skip .01 charges")]
		public string skip01charge 
		{
			get {  return getValue("skip01charge");				}
			set {  setValue("skip01charge", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = Suppress Claim Level Adjudication date for Clinic. Default is N. Usually Commercial Medicaid is Y.")]
		[DisplayName("Clinic skip claim level adjudication date")]

		public string suppressAdjudDate
		{
			get {  return getValue("suppressAdjudDate");				}
			set {  setValue("suppressAdjudDate", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = Use bill custom field 2 as override allowed on first line. Default is N")]
		[DisplayName("Use Bill Custom 2 as Override Allowed")]

		public string billovrallowforline
		{
			get {  return getValue("billovrallowforline");				}
			set {  setValue("billovrallowforline", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = Error if zero paid and no deductible and no custom field 2 payment override. Default is N")]
		[DisplayName("Must Override Allow for zero pay")]
		public string mustovrallowif0pay
		{
			get {  return getValue("mustovrallowif0pay");				}
			set {  setValue("mustovrallowif0pay", value);				}
		}
		/// <summary>
		/// Its description, like those of billovrallowforline and mustovrallowif0pay, refers to
		/// custom field 2, yet each is kept under its own key and this class enforces no
		/// combination among the three.
		/// </summary>
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = Never use detail or billing custom field 2 as payment override. But if you override every detail line custom 2, it will cause problems. Default is N")]
		[DisplayName("Never use payment override (cust 2)")]
		public string nopayoverride
		{
			get {  return getValue("nopayoverride");			}
			set {  setValue("nopayoverride", value);			}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = Never use detail custom field 4 indicates adjustment so Lytec orig ref is adj; N = ignore lytec orig ref;  default N")]
		[DisplayName("Never use custom original ref number (cust 4)")]
		public string nocustorigref
		{
			get {  return getValue("nocustorigref");				}
			set {  setValue("nocustorigref", value);				}
		}
		/// <summary>
		/// The grid label says "charged" while the description says "charge"; the key
		/// allowinsminadj is what decides which stored value is read, not either text.
		/// </summary>
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = claimmaster can calculate allowed as charge minus adjustments.")]
		[DisplayName("Allowed is charged minus adj?")]

		public string allowinsminadj
		{
			get {  return getValue("allowinsminadj");				}
			set {  setValue("allowinsminadj", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = scrub Claims using information directly from Lytec")]
		[DisplayName("Scrub Claims?")]

		public string scrubber
		{
			get {  return getValue("scrubber");				}
			set {  setValue("scrubber", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = Use an SQL link to get exact payment information directly from Lytec")]
		[DisplayName("Get payment from SQL Link?")]

		public string dlinkpay 
		{
			get {  return getValue("dlinkpay");				}
			set {  setValue("dlinkpay", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = adjustments to secondary claims require either zero paid or an overridden payment amount")]
		[DisplayName("When ADJ applied, allowed must be overridden?")]

		public string sqltranovr 
		{
			get {  return getValue("sqltranovr");				}
			set {  setValue("sqltranovr", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = claim level payments will be included in total paid; N = they will not be included")]
		[DisplayName("Include claim level payments in total pay?")]

		public string incclaimlvlpay 
		{
			get {  return getValue("incclaimlvlpay");				}
			set {  setValue("incclaimlvlpay", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = choose only payments of the correct type (needed for tertiary claims); N = all insurance payment types will be included in paid, and adj and chargebacks considered in adjudication date choice")]
		[DisplayName("Only include primary insurance payment types for secondary?")]

		public string priminspayonly 
		{
			get {  return getValue("priminspayonly");				}
			set {  setValue("priminspayonly", value);				}
		}
		/// <summary>
		/// Its description ties it to SQL payment use, but this class stores it separately and does
		/// not require dlinkpay to be Y.
		/// </summary>
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = detail payments will not come from Lytec SQL; N = If SQL payment is used, it is used for detail and claim level payments")]
		[DisplayName("Only get claim payments from Lytec SQL, not detail payments?")]

		public string sqlclaimpayonly 
		{
			get {  return getValue("sqlclaimpayonly");				}
			set {  setValue("sqlclaimpayonly", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = search note to find deductible; N = use custom deductible field")]
		[DisplayName("Get Deductible from inside Note?")]

		public string sqldeductnote 
		{
			get {  return getValue("sqldeductnote");				}
			set {  setValue("sqldeductnote", value);				}
		}
		/// <summary>
		/// The display name mentions the remittance while the description mentions the note; only
		/// the key sqlcopaynote binds the property to its stored value.
		/// </summary>
		[TypeConverter(typeof(ValueConverter))]
		[Category("SQL Payment settings")]
		[Description("Y = search note to find copay; N = use custom copay field")]
		[DisplayName("Get Copay from remittance?")]

		public string sqlcopaynote 
		{
			get {  return getValue("sqlcopaynote");				}
			set {  setValue("sqlcopaynote", value);				}
		}
		/// <summary>
		/// Download and upload protocols are independent keys in the same category, so setting one
		/// does not set the other.
		/// </summary>
		[TypeConverter(typeof(ValueConverter))]
		[Category("Claims Sent through a modem")]
		[Description("insurance company's modem protocol")]
		[DisplayName("modem download protocol")]

		public string downloadprotocol 
		{
			get {  return getValue("downloadprotocol");				}
			set {  setValue("downloadprotocol", value);				}
		}
		[Category("Claims Sent through a modem")]
		[Description("insurance company's number to dial")]
		[DisplayName("modem phone number")]
		[TypeConverter(typeof(ValueConverter))]		
		public string modphone
		{
			get {  return getValue("modphone");				}
			set {  setValue("modphone", value);				}
		}
		/// <summary>
		/// Numeric in meaning but typed as string with no TypeConverter, so a value such as 20 is
		/// kept as the text "20". Non-numeric text is accepted as well, because this class does no
		/// parsing.
		/// </summary>
		[Category("Claims Sent through a modem")]
		[Description("Usually set to 20")]
		[DisplayName("number of times for modem to retry")]
		public string modretries 
		{
			get {  return getValue("modretries");				}
			set {  setValue("modretries", value);				}
		}
		/// <summary>
		/// Like modretries, this takes free text, so a value such as 10 is stored as "10" with no
		/// range or numeric check.
		/// </summary>
		[Category("Claims Sent through a modem")]
		[Description("Usually set to 10")]
		[DisplayName("modem connection wait time i")]
		public string modwait 
		{
			get {  return getValue("modwait");				}
			set {  setValue("modwait", value);				}
		}
		/// <summary>
		/// Properties of one category are spread through the class, and the grid groups them by the
		/// Category text. That text must match exactly, for example "General Optional settings", or
		/// a separate group appears.
		/// </summary>
		[TypeConverter(typeof(ValueConverter))]
		[Category("General Optional settings")]
		[Description("Y = do not send a group ID even if it is entered in the billing system.")]
		[DisplayName("clear patient group id")]

		public string nogroup 
		{
			get {  return getValue("nogroup");				}
			set {  setValue("nogroup", value);				}
		}


		/// <summary>
		/// The five match fields are separate keys, paymatch1 to paymatch5, rather than a list, so
		/// a sixth would need a new property with its own key. They sit under Secondary Payments
		/// beside paytbl.
		/// </summary>
		[TypeConverter(typeof(ValueConverter))]
		[Category("Secondary Payments")]
		[Description("first code that must match the pay table")]
		[DisplayName("pay table match field 1")]

		public string paymatch1
		{
			get {  return getValue("paymatch1");				}
			set {  setValue("paymatch1", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("Secondary Payments")]
		[Description("second code that must match the pay table")]
		[DisplayName("pay table match field 2")]

		public string paymatch2
		{
			get {  return getValue("paymatch2");				}
			set {  setValue("paymatch2", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("Secondary Payments")]
		[Description("third code that must match the pay table")]
		[DisplayName("pay table match field 3")]

		public string paymatch3
		{
			get {  return getValue("paymatch3");				}
			set {  setValue("paymatch3", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("Secondary Payments")]
		[Description("fourth code that must match the pay table")]
		[DisplayName("pay table match field 4")]

		public string paymatch4
		{
			get {  return getValue("paymatch4");				}
			set {  setValue("paymatch4", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("Secondary Payments")]
		[Description("fifth code that must match the pay table")]
		[DisplayName("pay table match field 5")]

		public string paymatch5
		{
			get {  return getValue("paymatch5");				}
			set {  setValue("paymatch5", value);				}
		}
		/// <summary>
		/// Uses the standard Windows Forms FileNameEditor, which opens a file dialog from the grid,
		/// while the other table settings use FileNameEditorOverride. The chosen path is stored as
		/// the string the editor returns.
		/// </summary>
		[Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Secondary Payments")]
		[Description("use a payment table of normal payment amounts to determine allowed and paid unless overridden by claim; requires license ")]
		[DisplayName("pay table name")]

		public string paytbl 
		{
			get {  return getValue("paytbl");				}
			set {  setValue("paytbl", value);				}
		}
		/// <summary>
		/// Uses the same ValueConverter as the Y/N flags, though the value here is a numeric code
		/// kept as text, such as "34".
		/// </summary>
		[TypeConverter(typeof(ValueConverter))]

		[Category("General Optional settings")]
		[Description("34 = the practice tax type in Lytec is the doctor's social security")]
		[DisplayName("default practice tax type")]

		public string practice_tax_type 
		{
			get {  return getValue("practice_tax_type");				}
			set {  setValue("practice_tax_type", value);				}
		}
		/// <summary>
		/// The Editor attribute names the editor type and its UITypeEditor base so the grid can
		/// create it; the result is still only a string passed to setValue.
		/// </summary>
		[Editor(typeof(FileNameEditorNamespace.FileNameEditorOverride),typeof(UITypeEditor))]
		[Category("General Optional settings")]
		[Description("procedure replacement table is often used for physical therapy claims since Medicaid wants different procedure codes than medicare")]
		[DisplayName("procedure replacement table")]

		public string procreplace
		{
			get {  return getValue("procreplace");				}
			set {  setValue("procreplace", value);				}
		}
		/// <summary>
		/// Shares its description text with rplvaluestbl, so in the grid only the display name
		/// tells the two apart.
		/// </summary>
		[Editor(typeof(FileNameEditorNamespace.FileNameEditorOverride),typeof(UITypeEditor))]
		[Category("Advanced replacement control")]
		[Description("This is often used for zerofill")]
		[DisplayName("replacement control tablename")]

		public string rplctltbl 
		{
			get {  return getValue("rplctltbl");				}
			set {  setValue("rplctltbl", value);				}
		}
		[Editor(typeof(FileNameEditorNamespace.FileNameEditorOverride),typeof(UITypeEditor))]
		[Category("Advanced replacement control")]
		[Description("This is often used for zerofill")]
		[DisplayName("replacement control values name")]

		public string rplvaluestbl 
		{
			get {  return getValue("rplvaluestbl");				}
			set {  setValue("rplvaluestbl", value);				}
		}
		/// <summary>
		/// Has no converter or editor. The doubled backslash in the description literal shows as a
		/// single backslash in the grid, between the computer name and LYTEC_SQL.
		/// </summary>
		[Category("SQL Payment settings")]
		[Description("practice datasource which is often your computer name\\LYTEC_SQL")]
		[DisplayName("SQL data source")]

		public string sqldatasource
		{
			get {  return getValue("sqldatasource");				}
			set {  setValue("sqldatasource", value);				}
		}
		/// <summary>
		/// PasswordPropertyText(true) makes the grid show masked characters instead of the text;
		/// the value still reaches setValue exactly as typed.
		/// </summary>
		[PasswordPropertyText(true)]
		[Category("SQL Payment settings")]
		[Description("find this on Lytec's settings / server passwords. Enter the Report password")]
		[DisplayName("SQL password")]

		public string sqlpass
		{
			get {  return getValue("sqlpass");				}
			set {  setValue("sqlpass", value);				}
		}
		/// <summary>
		/// Uses the same file-picker editor as procreplace and the replacement tables, and its
		/// value is stored as the string path the editor returns.
		/// </summary>
		[Editor(typeof(FileNameEditorNamespace.FileNameEditorOverride),typeof(UITypeEditor))]
		[Category("General Optional settings")]
		[Description("Use this table only when you want to use a different tax id than the system would normally use")]
		[DisplayName("tax id tablename")]
		public string taxidtbl
		{
			get {  return getValue("taxidtbl");				}
			set {  setValue("taxidtbl", value);				}
		}
		[TypeConverter(typeof(ValueConverter))]
		[Category("Claims Sent through a modem")]
		[Description("modem upload protocol")]
		[DisplayName("upload protocol")]

		public string uploadprotocol 
		{
			get {  return getValue("uploadprotocol");				}
			set {  setValue("uploadprotocol", value);				}
		}
		/// <summary>
		/// Like the other flags, this is a string under its own key; setting it to anything other
		/// than Y or N is not rejected here.
		/// </summary>
		[TypeConverter(typeof(ValueConverter))]
		[Category("General Optional settings")]
		[Description("Y = Submit only 1 diagnosis; N = submit all diagnoses printed on the bill; The default is N.")]
		[DisplayName("Submit Only One Diagnosis?")]

		public string onediag 
		{
			get {  return getValue("onediag");				}
			set {  setValue("onediag", value);				}
		}
		/// <summary>
		/// Belongs to the scattered General Optional settings group alongside nogroup, onediag and
		/// the table settings, and is kept under the key useacceptassign.
		/// </summary>
		[TypeConverter(typeof(ValueConverter))]
		[Category("General Optional settings")]
		[Description("Y = Accept assignment always; N = use billing system's accept assignment flag; The default is N.")]
		[DisplayName("Always accept assignment?")]

		public string useacceptassign
		{
			get {  return getValue("useacceptassign");				}
			set {  setValue("useacceptassign", value);				}
		}

	}
}
