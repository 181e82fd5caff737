namespace SelbeRio.Interface
{
	/// <summary>
	/// A table of the interface texts of one language, by label.
	/// </summary>
	public interface ILanguageTable
	{
		string getText(string label);
	}
}
