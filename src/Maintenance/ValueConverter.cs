/*
 * Supplies a drop-down list, limited to its own entries, for a tag's property in a property grid.
 * Writability follows the same scope rules as Category.isWritable, using the static config_param,
 * which must be set beforehand.
 */
using System.ComponentModel;

namespace Maintenance
{
	public class ValueConverter : StringConverter
	{
		public static unsafe ConfigParam.CCfgParam* config_param;
		
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}
		
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			Tag tableParams=Tag.getTagParameters(context.PropertyDescriptor.Name);
			string[] list;
			if(isWritable(context.PropertyDescriptor.Name))
			{
				// The array is one entry longer than the valid values, so its final element stays
				// null.
				list = new string[tableParams.getValidValues().Length+1];
				for(int i=0;i<tableParams.getValidValues().Length;i++)
				{
					list[i] = tableParams.getValidValues()[i].getHumanReadableValue();
				}
			}
			else
			{
				list = new string[1];
				list[0] = "This value has been overridden. See help for details.";
			}
			
			return new StandardValuesCollection(list);
		}
		
		public virtual unsafe bool isWritable(string tagName){
			// Writable when the config type is "s" or matches the tag's scope; otherwise only
			// config type "i" with a scope other than "s" is writable. For example, config "c"
			// with scope "i" gives false, and config "i" with scope "c" gives true.
			if(Module1.GetConfigType(config_param) != Module1.GetConfigScopeFromName(config_param, tagName) && Module1.GetConfigType(config_param) != "s")
			{
				if(Module1.GetConfigType(config_param) == "c" && Module1.GetConfigScopeFromName(config_param, tagName) != "c")
				{
					return false;
				}
				else
				{
					if(Module1.GetConfigType(config_param) == "i" && Module1.GetConfigScopeFromName(config_param, tagName) != "s")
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
