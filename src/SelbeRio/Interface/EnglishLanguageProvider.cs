/*
 * Maps fixed label keys to English messages about storage space, video downloads and license-key
 * checks. The constructor fills the table, and getText reads it, so a lookup never changes the
 * contents.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRio.Interface
{
	public class EnglishLanguageProvider : ILanguageTable
	{
	    // memorize texts
        private Dictionary<string, string> texts;

	    // constructor with texts hardcoded for now
        public EnglishLanguageProvider()
	    {
	        // Dictionary.Add throws on a repeated key, so each label may appear only once here.
	        texts = new Dictionary<string, string>();
            texts.Add("NO_SPACE", "Not enough free storage space, they will not work. Please restart the app to try again.");
	        texts.Add("VIDEO_ERROR", "An error occurred while downloading the videos, they will not work. Please restart the app to try again.");
	        texts.Add("VIDEO_COULD_NOT_VERIFY", "Could not connect to the internet to download the videos, they will be unavailable. Please restart the app to try again.");
	        texts.Add("VIDEO_CEHCK_NOT_RUN", "Please restart the app to start downloading the videos.");
	        texts.Add("INVALID_KEY", "Invalid license key.");
	        texts.Add("KEY_ERROR_OCCURED", "Error occurred while validating your license key. Check your internet connection and try again.");
            texts.Add("KEY_DEMO_OCCURED", "Your license key is either invalid or was used already.");
	        texts.Add("PLEASE_WAIT", "Verifying your license key. Please wait...");
	        // These four entries start with a space and end in an open "Additional information: "
	        // label, so they read as suffixes rather than as whole sentences.
	        texts.Add("KEY_ERROR_CODE_0", " (Error: 0)\nAdditional information: ");
	        texts.Add("KEY_ERROR_CODE_1", " (Error: 1)\nAdditional information: ");
	        texts.Add("KEY_ERROR_CODE_2", " (Error: 2)\nAdditional information: ");
	        texts.Add("KEY_ERROR_CODE_3", " (Error: 3)\nAdditional information: ");
	        texts.Add("VIDEO_DOWNLOAD_CHECK", "Verifying files...");
	        texts.Add("VIDEO_DOWNLOADING", "Downloading files...");
	    }

        // parse a given label
	    public string getText(string label)
	    {
            // check that the label exists
	        if (!texts.ContainsKey(label))
	        {
	            // An unknown label, including a typo in a key, does not throw: it logs a warning
	            // and the caller gets an empty string to display.
	            Debug.LogWarning("Invalid language label!");
	            return string.Empty;
	        }

            // return the label text
	        return texts[label];
	    }
	}
}
