/// <summary>
/// Pairs a tag's stored raw value with the text shown to the user for it.
/// </summary>
internal class ValidValue 
{  
	private string value;
	private string humanReadableValue;

	public ValidValue(string value, string humanValue)
	{
		this.value=value;
		this.humanReadableValue=humanValue;
		
	}
	
	public string getValue() { return value;}
	public string getHumanReadableValue() { return humanReadableValue;}
	
}
