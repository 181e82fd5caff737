/*
 * Builds a machine identifier by running Windows' wmic for the disk serial number, the CPU name
 * and the product UUID. Values within one query are joined with commas and the three queries with
 * semicolons; each value is the Base64 of its UTF-8 text.
 */
using UnityEngine;

namespace SelbeRio.Standalone {
		public class UniqueID {
			public static string getID()
			{
				string uniqueId = string.Empty;
				uniqueId +=  getWMIInfo("DiskDrive","SerialNumber") + ";";
				// Get cpu name
				uniqueId += getWMIInfo("CPU", "Name") + ";";

				uniqueId += getWMIInfo("csproduct","UUID");
				
				return uniqueId;

			}
            private static string getWMIInfo(string devName,string propName)
            {
                string result = string.Empty;
                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows);
                // Runs wbem\wmic.exe from the Windows folder with "<class> GET <property>",
                // hidden, with standard output redirected.
                System.Diagnostics.Process pProcess = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(System.IO.Path.Combine(path, @"wbem\wmic.exe"))
                {
                    CreateNoWindow = true,
                    Arguments = devName+ " GET " + propName,
                    UseShellExecute = false,
                    WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
                    RedirectStandardOutput = true
                });
                pProcess.WaitForExit();
                string line;
                System.Collections.Generic.List<string> infos = new System.Collections.Generic.List<string>();
                while ((line = pProcess.StandardOutput.ReadLine()) != null)
                {
                    // Blank lines and the header line, which starts with the property name, are
                    // dropped; several devices, such as two disks, give several values.
                    if (!string.IsNullOrEmpty(line.Trim()) && !line.Trim().StartsWith(propName))
                    {
                        infos.Add(Base64Encode(line.Trim()));
                    }
                }
                result = string.Join(",", infos.ToArray());
                return result;
            }
			/// <summary>
			/// Returns the Base64 text of the string's UTF-8 bytes.
			/// </summary>
			private static string Base64Encode(string plainText) {
				var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
                return System.Convert.ToBase64String(plainTextBytes);
			}
		}
	}
