namespace Maintenance
{
	internal abstract class Category 
	{
		public unsafe ConfigParam.CCfgParam* cfg;
		
		/// <summary>
		/// Returns the human-readable form of the stored value; a value not in the list is returned
		/// raw.
		/// </summary>
		public virtual unsafe string getValue(string tag)
		{			
			//get raw db value
			string value = Module1.GetConfigValue(cfg, tag);
			Tag tableParams=Tag.getTagParameters(tag);
			//get human readable value (ignorable)
			if(!tableParams.isFreeForm())
			{
				for(int i=0;i<tableParams.getValidValues().Length;i++)
				{
					if(tableParams.getValidValues()[i].getValue()==value)
					{
						value=tableParams.getValidValues()[i].getHumanReadableValue();
						break;
					}
				}
			}
			if(isWritable(tag))
			{
				return value;
			}
			else
			{
				// A read-only value is prefixed with its scope: "i" gives "(Insurance)", any other
				// scope gives "(System)".
				string record_type = Module1.GetConfigScopeFromName(cfg, tag);
				if(record_type == "i")
				{
					record_type = "(Insurance)";
				}
				else
				{
					record_type = "(System)";
				}
				return record_type + " " + value;
			}
		}
		
		/// <summary>
		/// Stores an edit, only where isWritable: a shown choice "desc (value)" goes back to its raw
		/// value (the reverse of getValue), free text is stored as typed.
		/// </summary>
		public virtual unsafe void setValue(string tag, string value)
		{
			if(!isWritable(tag))
			{
				return;
			}
			Tag tableParams=Tag.getTagParameters(tag);
			if(!tableParams.isFreeForm())
			{
				for(int i=0;i<tableParams.getValidValues().Length;i++)
				{
					if(tableParams.getValidValues()[i].getHumanReadableValue()==value)
					{
						value=tableParams.getValidValues()[i].getValue();
						break;
					}
				}
			}
			Module1.SetConfigValue(cfg, tag, value);
		}
		
		/// <summary>
		/// Same scope rule as ValueConverter.isWritable; keep both in step.
		/// </summary>
		public virtual unsafe bool isWritable(string tagName){
			if(Module1.GetConfigType(cfg) != Module1.GetConfigScopeFromName(cfg, tagName) && Module1.GetConfigType(cfg) != "s")
			{
				if(Module1.GetConfigType(cfg) == "c" && Module1.GetConfigScopeFromName(cfg, tagName) != "c")
				{
					return false;
				}
				else
				{
					if(Module1.GetConfigType(cfg) == "i" && Module1.GetConfigScopeFromName(cfg, tagName) != "s")
					{
						return true;
					}
				}
				return false;
			}
			else
			{
				return true;
			}
		}
	}
}
