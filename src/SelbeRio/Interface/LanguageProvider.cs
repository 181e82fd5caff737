using UnityEngine;

namespace SelbeRio.Interface
{
	/// <summary>
	/// Holds the active text table, created once when the class is first used.
	/// </summary>
	public class LanguageProvider
	{
        // we only support romanian!
        public static ILanguageTable currentLanguage = new RomanianLanguageProvider();
	}
}
