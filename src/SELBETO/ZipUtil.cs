/*
 * Extracts a zip held in memory into a folder as a coroutine, yielding once per entry. Progress
 * goes through the static UpNumObj callback. isRootPath strips a leading folder that matches the
 * target folder's name.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using Ionic.Zip;

namespace SELBETO {
	public class ZipUtil {

		/// <summary>
		/// When set, entries that begin with the target folder's own name have that "name/" prefix
		/// removed once.
		/// </summary>
		public static bool isRootPath;
		
		public static UpNum UpNumObj;

		public delegate void UpNum(double index,double num);

		public delegate void overDelegate();

		public static overDelegate overD;

		/// <summary>
		/// 解压
		/// </summary>
		public static IEnumerator UnZip(byte[] _bytes,string _unzipFolder,string _password = "") {

			if (_bytes == null || _bytes.Length == 0) {
				yield break;
			}
			
			if (Directory.Exists(_unzipFolder)) {
				Directory.CreateDirectory(_unzipFolder);
			}

			double per = 0;
			double currentNum = 0;
			double count = 0;

			// The password, when given, is set before any entry is read.
			using (ZipFile zipFile = ZipFile.Read(new MemoryStream(_bytes))) {
				if (!String.IsNullOrEmpty(_password)) {
					zipFile.Password = _password;
				}

				count = zipFile.Count;

				for (int i = 0; i < zipFile.Count; i++) {
					yield return null;
					ZipEntry zipEntry = zipFile[i];
					if (zipEntry.FileName != string.Empty) {
						// TrimEnd removes a trailing slash so the last folder name is taken. For
						// "Data/Heart/" it is "Heart".
						string dirname = Path.GetFileNameWithoutExtension(_unzipFolder.TrimEnd('/','\\'));
						if (isRootPath && dirname != string.Empty && zipEntry.FileName.StartsWith(dirname)) {
							zipEntry.FileName = Replace(zipEntry.FileName,dirname + "/","",1);
						}

						// Entries whose resolved path falls outside the target folder are skipped
						// without being counted.
						if (!IsInsideFolder(_unzipFolder,zipEntry.FileName)) {
							continue;
						}

						zipEntry.Extract(_unzipFolder,ExtractExistingFileAction.OverwriteSilently);

						currentNum += 1;
						// Progress is a percentage rounded to two places. For example, 3 of 8
						// entries is 37.5, and the callback fires only when this value changes.
						double k = Math.Round(currentNum / count * 100,2);
						if (UpNumObj != null && per != k) {
							per = k;
							UpNumObj?.Invoke(currentNum,count);
						}
					}
				}
				// A final call reports the full count even when some entries were skipped.
				if (UpNumObj != null) {
					UpNumObj?.Invoke(count,count);
				}
			}

			GC.Collect();
			GC.Collect(1);
		}

		private static bool IsInsideFolder(string _folder,string _entryName) {
			// A trailing separator is added so a sibling such as "outX" cannot match the prefix
			// "out".
			string root = Path.GetFullPath(string.IsNullOrEmpty(_folder) ? "." : _folder);
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) {
				root += Path.DirectorySeparatorChar;
			}
			string name = _entryName.Replace('\\','/');
			// A drive prefix such as "C:" and leading slashes are removed so the name is combined
			// as a relative path.
			if (name.IndexOf(':') == 1) {
				name = name.Substring(2);
			}
			name = name.TrimStart('/');
			string target = Path.GetFullPath(Path.Combine(root,name));
			return target.StartsWith(root,StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Replaces only the index-th (1-based) literal occurrence of the pattern.
		/// Replace("a/b/a/","a/","",1) gives "b/a/".
		/// </summary>
		public static string Replace(string str,string pattern,string newstr,int index) {
			int leadListIndex = 0;
			return Regex.Replace(str,Regex.Escape(pattern),m => {
				if (++leadListIndex == index) {
					return newstr;
				}

				return m.Value;
			});
		}
	}
}
