/*
 * Describes configuration tags read from the CMSQL view viewconfigwithgroups. Each tag is either a
 * choice list with valid values or free-form text with a maximum length. getTags builds one tag
 * per row of the view. loadTagParameters then fills in each choice tag's valid values from
 * ValidValues and publishes the result in the static tags array. getTagParameters searches that
 * array by name, so loadTagParameters must have succeeded before it is called. Both loaders use
 * the shared CmSQLHandler and disconnect when they finish.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Maintenance
{
	internal class Tag {
		/// <summary>
		/// Stays null until loadTagParameters completes successfully.
		/// </summary>
		public static Tag[] tags;
		private string name;
		private int maxLength;
		private bool freeForm;
		private ValidValue[] validValues;
		private bool required;
		private string category;
		private string prompt;
		private string group;

		public Tag(string tagName, bool required, string category, string prompt, string group, ValidValue[] validValues)
		{
			name=tagName;
			this.validValues=validValues;
			freeForm=false;
			this.required=required;
			this.category=category;
			this.prompt=prompt;
			this.group=group;
		}

		/// <summary>
		/// A choice tag whose valid values are filled in later through setValidValues.
		/// </summary>
		public Tag(string tagName, bool required, string category, string prompt, string group)
		{
			name=tagName;
			freeForm=false;
			this.required=required;
			this.category=category;
			this.prompt=prompt;
			this.group=group;
		}
		
		public Tag(string tagName, bool required, string category, string prompt, string group, int maxLength)
		{
			name=tagName;
			this.maxLength=maxLength;;
			freeForm=true;
			this.required=required;
			this.category=category;
			this.prompt=prompt;
			this.group=group;
		}

		public string getName() { return name;}
		public int getMaxLength() { return maxLength;}
		public bool isFreeForm() { return freeForm;}
		public bool isRequired() { return required;}
		public string getCategory() { return category;}
		public string getPrompt() { return prompt;}
		public string getGroup() { return group;}
		public ValidValue[] getValidValues() {return validValues;}
		public void setValidValues(ValidValue[] validValues){this.validValues = validValues;}
		
		public static void loadTagParameters() {
			CmSQLHandler cmsql=CmSQLHandler.getHandler();
			ValidValue[] newArray = null;
			try {
				cmsql.connect();
			} catch (Exception e1) {
				// If the connection fails, this returns quietly and leaves tags as it was.
				return;
			}
			
			SqlDataAdapter sqlAdapt=null;
			DataSet ds=new DataSet("userdata");
			
			sqlAdapt = new SqlDataAdapter();
			// getTags disconnects before it returns, so each Fill below runs on a closed
			// connection. SqlDataAdapter opens and closes that connection itself for each call.
			Tag[] tags= getTags();
			for(int i=0; i<tags.Length;i++)
			{
				if(!tags[i].isFreeForm())
				{
					// The second column is the shown text "desc (value)". For example, desc "Yes"
					// with value "Y" gives "Yes (Y)", which is the string the drop-down list
					// displays and edits are compared against.
					sqlAdapt.SelectCommand=new SqlCommand("SELECT [value], [desc] + ' (' + [value] + ')' " +
							"FROM viewconfigwithgroups JOIN ValidValues ON (ValidValues.valkey = viewconfigwithgroups.valkey) " +
							"WHERE tag = @tag",cmsql.getConnection());
					sqlAdapt.SelectCommand.Parameters.AddWithValue("@tag", tags[i].getName());
					try
					{
						// A fresh DataSet for each tag makes Tables[0] hold only that tag's rows.
						ds=new DataSet("userdata");sqlAdapt.Fill(ds);
						newArray=new ValidValue[ds.Tables[0].Rows.Count];
						for(int j=0;j<ds.Tables[0].Rows.Count;j++){
							newArray[j]=new ValidValue(ds.Tables[0].Rows[j][0].ToString(),ds.Tables[0].Rows[j][1].ToString());
						}
						tags[i].setValidValues(newArray);
					}
					catch(SqlException e)
					{
						cmsql.disconnect();
						throw e;
					}
				}
			}
			cmsql.disconnect();
			
			// This is assigned only after every tag has loaded, so a failed run keeps the previous
			// array.
			Tag.tags = tags;
		}
		
		/// <summary>
		/// An unknown name returns a placeholder tag named "NULL" with an empty list of valid
		/// values.
		/// </summary>
		public static Tag getTagParameters(string tag)
		{
			// Linear, case-sensitive search in which the first match wins.
			for(int i=0;i<tags.Length;i++)
			{
				if(tags[i].getName()==tag)
				{
					return tags[i];
				}
			}
			
			string str = "";
			// The placeholder is not free-form and has no valid values, so callers' lookup loops
			// run zero times.
			return new Tag("NULL", false, str, str, str, new ValidValue[0]);
		}
		
		public static Tag[] getTags() 
		{
			CmSQLHandler cmsql=CmSQLHandler.getHandler();
			Tag[] newArray = null;
			try {
				cmsql.connect();
			} catch (Exception e1) {
				return newArray;
			}
			
			SqlDataAdapter sqlAdapt=null;
			DataSet ds=new DataSet("userdata");
			sqlAdapt = new SqlDataAdapter();
			// Columns are read by position: 0 tag, 1 length, 2 valkey, 3 mandatory, 4
			// categorydescr, 5 prompt, 6 groupdescr.
			sqlAdapt.SelectCommand = new SqlCommand("SELECT tag, length, valkey, mandatory, categorydescr, prompt, groupdescr FROM viewconfigwithgroups",cmsql.getConnection());
			try {
				sqlAdapt.Fill(ds);
			}catch (SqlException e){
				cmsql.disconnect();
				throw e;
			}
			newArray=new Tag[ds.Tables[0].Rows.Count];
			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				// A valkey that is not empty and not the text "NULL" marks a choice tag. A
				// database null converts to "", so it gives a free-form tag.
				if(ds.Tables[0].Rows[i][2].ToString()!="" && ds.Tables[0].Rows[i][2].ToString()!="NULL")
				{
					// A bit column converts to "True" or "False", so any other text counts as not
					// required.
					newArray[i]=new Tag(ds.Tables[0].Rows[i][0].ToString(),ds.Tables[0].Rows[i][3].ToString()=="True",
							ds.Tables[0].Rows[i][4].ToString(),ds.Tables[0].Rows[i][5].ToString(),ds.Tables[0].Rows[i][6].ToString());
				}
				else
				{
					int Length;
					// An empty or "NULL" length becomes 0. Any other non-numeric text makes
					// int.Parse throw.
					if(ds.Tables[0].Rows[i][1].ToString()!="" && ds.Tables[0].Rows[i][1].ToString()!="NULL")
					{
						Length = int.Parse(ds.Tables[0].Rows[i][1].ToString());
					}
					else
					{
						Length=0;
					}
					newArray[i]=new Tag(ds.Tables[0].Rows[i][0].ToString(),ds.Tables[0].Rows[i][3].ToString()=="True",
							ds.Tables[0].Rows[i][4].ToString(),ds.Tables[0].Rows[i][5].ToString(),ds.Tables[0].Rows[i][6].ToString(),Length);
				}
			}
			cmsql.disconnect();

			return newArray;
		}
	}
}
