/*
 * Maps asset paths to the names of the bundles that hold them, built from a manifest. Setting
 * BundleManifest fills the lookup from every published bundle, and Parse answers from that lookup
 * without reading the manifest again.
 */
using System.Collections.Generic;
using Loxodon.Framework.Bundles;
using System.Text.RegularExpressions;

namespace SELBETO
{
	public class SelbetoMappingPathInfoParser : IPathInfoParser
	{
		private BundleManifest bundleManifest;
		
		private Dictionary<string, string> dict = new Dictionary<string, string>();

		public SelbetoMappingPathInfoParser (BundleManifest manifest)
		{
			this.BundleManifest = manifest;
		}

		public BundleManifest BundleManifest {
			get { return bundleManifest; }
			set {
				bundleManifest = value;
				this.Initialize ();
			}
		}

		protected virtual void Initialize ()
		{
			if (dict == null)
				dict = new Dictionary<string, string> ();
			
			Regex regex = new Regex ("^assets/", RegexOptions.IgnoreCase);
			
			foreach (BundleInfo bundleInfo in bundleManifest.GetAll ()) {
				if (bundleInfo.Published) {
					foreach (string path in bundleInfo.Assets) {
						string temp = path.ToLower ();
						// Keys are lowercased and a leading "assets/" is removed, so
						// "Assets/UI/Icon.png" is stored as "ui/icon.png"; a later bundle listing
						// the same key overwrites an earlier one.
						string key = regex.Replace (temp, "");
						dict [key] = bundleInfo.Name;
					}
				}
			}
		}

		public virtual AssetPathInfo Parse (string path)
		{
			string bundleName;
			// Only the lookup key is lowercased, so "UI/Icon.png" finds the entry while the
			// returned info keeps the caller's spelling; a path that still starts with "assets/"
			// finds nothing and gives null.
			if (!dict.TryGetValue (path.ToLower (), out bundleName)) {
				return null;
			}
			return new AssetPathInfo (bundleName, path);
		}
	}
}
