/*
 * Holds the Romanian texts for a fixed set of labels in a dictionary filled once by the
 * constructor; getText looks a label up and gives its text, or an empty string for a label it does
 * not hold.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRio.Interface
{
	/// <summary>
	/// The labels of EnglishLanguageProvider, in Romanian.
	/// </summary>
	public class RomanianLanguageProvider : ILanguageTable
	{
        private Dictionary<string, string> texts;

        public RomanianLanguageProvider()
	    {
	        // Dictionary.Add throws ArgumentException on a key already present, so each label may
	        // be added only once or construction fails.
	        texts = new Dictionary<string, string>();
            texts.Add("NO_SPACE", "Nu există suficient spațiu liber, videoclipurile nu vor funcționa. Vă rugăm să reporniți aplicația pentru a încerca din nou.");
	        texts.Add("VIDEO_ERROR", "A apărut o eroare la descărcarea videoclipurilor, acestea nu vor funcționa. Vă rugăm să reporniți aplicația pentru a încerca din nou.");
	        texts.Add("VIDEO_COULD_NOT_VERIFY", "Nu s-a putut face conexiunea la internet pentru descărcarea videoclipurilor, acestea nu vor fi disponibile. Vă rugăm să reporniți aplicația pentru a încerca din nou.");
	        texts.Add("VIDEO_CEHCK_NOT_RUN", "Vă rugăm să reporniți aplicația pentru a începe descărcarea videoclipurilor.");
	        texts.Add("INVALID_KEY", "Cheie de licență invalidă.");
	        texts.Add("KEY_ERROR_OCCURED", "A apărut o eroare la validarea cheii de licență. Verificați conexiunea la internet și încercați din nou.");
            texts.Add("KEY_DEMO_OCCURED", "Cheia de licență este fie invalidă, fie a fost deja folosită.");
	        texts.Add("PLEASE_WAIT", "Se verifică cheia de licență. Vă rugăm să așteptați...");
	        // These four texts begin with a space and end after a colon and space, with a line
	        // break after the code number.
	        texts.Add("KEY_ERROR_CODE_0", " (Eroare: 0)\nInformații suplimentare: ");
	        texts.Add("KEY_ERROR_CODE_1", " (Eroare: 1)\nInformații suplimentare: ");
	        texts.Add("KEY_ERROR_CODE_2", " (Eroare: 2)\nInformații suplimentare: ");
	        texts.Add("KEY_ERROR_CODE_3", " (Eroare: 3)\nInformații suplimentare: ");
	        texts.Add("VIDEO_DOWNLOAD_CHECK", "Se verifică fișierele...");
	        texts.Add("VIDEO_DOWNLOADING", "Se descarcă fișierele...");
	    }

	    public string getText(string label)
	    {
	        // Keys are compared exactly, case included, with the default string comparer; a null
	        // label makes ContainsKey throw ArgumentNullException.
	        if (!texts.ContainsKey(label))
	        {
	            // An unknown label is not fatal: it logs a warning that does not name the label
	            // and gives an empty string.
	            Debug.LogWarning("Invalid language label!");
	            return string.Empty;
	        }

	        return texts[label];
	    }
	}
}
