/*
 * Reformats an InputField's text into dash-separated groups of three characters and moves the
 * caret to the end.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace SelbeRio.Android {
    public class CodeField : MonoBehaviour {

        public InputField field;

        /// <summary>
        /// The parameter is not used. It reads field.text, drops the dashes and splits it into
        /// threes, so "ABCDEFG" becomes "ABC-DEF-G".
        /// </summary>
        public void codeInputChanged(string currentText) {
            string text = field.text;
            text = text.Replace("-", string.Empty);
            List<string> chunks = new List<string>();
            while (text.Length > 0) {
                string chunk;
                if (text.Length >= 3) {
                    chunk = text.Substring(0, 3);
                    text = text.Substring(3);
                } else {
                    chunk = text.Substring(0);
                    text = string.Empty;
                }
                chunks.Add(chunk);
            }
            // Reformatting text that is already formatted gives the same string, so repeated
            // changes settle.
            field.text = string.Join("-", chunks.ToArray());
            field.MoveTextEnd(false);
        }


    }

}
