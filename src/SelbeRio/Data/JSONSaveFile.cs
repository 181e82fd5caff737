using System;
using System.IO;
using SelbeRio.Android;
using SelbeRio.Interface;
using SimpleJSON;
using UnityEngine;

namespace SelbeRio.Data {
	/// <summary>
	/// JSON object backed by a file under LocalApplicationData/softName/, with optional DES
	/// encryption and a default-values fallback.
	/// </summary>
	public class JSONSaveFile : JSONNode {
		
		public JSONClass curSaveFile;
		public bool newSaveFile;
		
		private string _softN;

		private string fName;
		
		public bool isProtected = false;

		public JSONClass DEFAULT_VALUES = (JSONClass)JSON.Parse("{}");
		
		public bool encrypted = false;
		
		private FileCrypto fileCrypto;
		
		public JSONSaveFile(string softName, string fName, bool encrypted = false) {
			
			fileCrypto = new FileCrypto();
			
			this.encrypted = encrypted;
			
			_softN = softName;

			// A trailing ".sav" is stripped and added back when building the path, so "progress"
			// and "progress.sav" name the same file.
			if (fName.EndsWith(".sav")) {
				fName = fName.Replace(".sav", string.Empty);
			}
			this.fName = fName;
			
			string saveDirectory = Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData)
					+ "/" + _softN + "/";

			string finalPath = Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData)
					+ "/" + _softN + "/" + fName + ".sav";
			
			bool fileExists = System.IO.File.Exists(finalPath);
			
			if (!fileExists) {
				CreateFile(saveDirectory, finalPath);
			} else {
				//Attempt to read from save file
				try {
					string content;
					using (TextReader textReader2 = new StreamReader(finalPath)) {
						//2: Read values from save file
						content = textReader2.ReadToEnd();
						//3: Parse values (Parsing is done in-memory)
						if (encrypted) {
							curSaveFile = (JSONClass)JSON.Parse(fileCrypto.Decrypt(content));
						} else {
							curSaveFile = (JSONClass)JSON.Parse(content);
						}
					}
					//If values were loaded, this is not a new save file
					newSaveFile = false;
					// An empty or whitespace-only file counts as unreadable, so the catch
					// recreates it and marks it new.
					if (content.Trim() == string.Empty) {
						throw new IOException("Read error!");
					}
				} catch {
					Debug.Log("Error while parsing save file, trying to fix by recreating file!");
					CreateFile(saveDirectory, finalPath);
					newSaveFile = true;
				}
			}
		}

		private void CreateFile(string nativeDir, string nativeFilePath) {
			if (! Directory.Exists(nativeDir))
				Directory.CreateDirectory(nativeDir);
			
			//Create save file & Parse empty values
			FileStream fileStream = File.Create(nativeFilePath);
			fileStream.Close();
			
			curSaveFile = (JSONClass)JSON.Parse("{}");
			newSaveFile = true;
		}

		
		/// <summary>
		/// Writes all values stored into the file on disk so they can be loaded later
		/// </summary>
		public void flush() {

			Debug.Log("Flushing");

            string saveDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
					+ "/" + _softN + "/";

			string finalPath = Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData)
					+ "/" + _softN + "/" + fName + ".sav";
			
			// The old file is deleted before writing, so a failed write leaves no previous copy on
			// disk.
			if (Directory.Exists (saveDirectory)) {
				if (File.Exists(finalPath)) {
					File.Delete(finalPath);
				}
			} else {
				Directory.CreateDirectory(saveDirectory);
			}
			
			Debug.Log("Loading from:" + saveDirectory);

            Debug.Log(curSaveFile.ToString());
            string contents = curSaveFile.ToString();
            // Writing goes through RedundantFileWriter with JSON checking on, so failures are
            // retried on later frames instead of thrown.
            RedundantFileWriter.getInstance().WriteFile(finalPath, contents, true, encrypted, 0);
		}

		/// <summary>
		/// This will extract the specified field from the current save file. If the field
		/// does not exists it will get the equivallent from the default values. If that
		/// does not exist either, it will fail
		/// </summary>
		/// <param name="aKey">Field to be extracted</param>
		public override JSONNode this[string aKey] {
			get {

                if (curSaveFile.m_Dict.ContainsKey(aKey)) {
					return curSaveFile.m_Dict[aKey];
				} else {
					//Field not declared in the save file
					if (DEFAULT_VALUES.m_Dict.ContainsKey(aKey)) {
						//It's declared in default values, set it from there
						curSaveFile[aKey] = DEFAULT_VALUES.m_Dict[aKey];
						return DEFAULT_VALUES.m_Dict[aKey];
					} else {
						//The value does not exist, return invalid JSONNode
						//Declare value in default values using  protected = true;
						if (isProtected) {
							throw new System.Exception("Value " + aKey + " does not exist and was not declared in DEFAULT_VALUES");
						} else {
							// Unprotected files return a lazy node that only adds the key once a
							// value is assigned.
							return new JSONLazyCreator(curSaveFile, aKey);
						}
					}
					
				}
			}
			set {
				//If this value exists, override it, otherwise append it
				if (curSaveFile.m_Dict.ContainsKey(aKey)) {
					curSaveFile.m_Dict[aKey] = value;
				} else {
					curSaveFile.m_Dict.Add(aKey, value);
				}
			}
		}
	}
}
