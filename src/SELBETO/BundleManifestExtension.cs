/*
 * Extension methods that merge one bundle manifest into another and take it out again, keeping the
 * target's bundleInfos array and its bundles name lookup in step. AddManifest appends entries,
 * RemoveManifest filters them out by bundle name, and both copy the array through ToList, change
 * the copy and write the new array back.
 */
using System;
using System.Collections.Generic;

namespace SELBETO
{
	using Loxodon.Framework.Bundles;

	public static class BundleManifestExtension
	{
		/// <summary>
		/// 资源管理-组合资源清单
		/// </summary>
		public static void AddManifest(this BundleManifest bundleManifest, BundleManifest manifest)
		{
			BundleInfo[] infos = manifest.GetAll();
			// Every incoming entry is appended to the array, even when its name is already there,
			// while the dictionary keeps the first entry seen for a name.
			List<BundleInfo> tempList = ToList(bundleManifest.bundleInfos);
			for (int i = 0; i < infos.Length; i++)
			{
				tempList.Add(infos[i]);
				if (!bundleManifest.bundles.ContainsKey(infos[i].Name))
					bundleManifest.bundles.Add(infos[i].Name, infos[i]);
			}
			bundleManifest.bundleInfos = tempList.ToArray();
		}
		
		/// <summary>
		/// 资源管理-从添加的资源清单中移除资源清单
		/// </summary>
		public static void RemoveManifest(this BundleManifest bundleManifest, BundleManifest manifest)
		{
			BundleInfo[] infos = manifest.GetAll();
			var temp = ToList(bundleManifest.bundleInfos);
			List<BundleInfo> tempList = new List<BundleInfo>();
			// An entry leaves both the array and the dictionary when any bundle in the given
			// manifest has the same name, compared case-sensitively; e.g. removing a manifest
			// holding "ui" drops every "ui" entry, whichever manifest it came from.
			foreach (var TempInfo in temp)
			{
				bool found = false;
				for (int i = 0; i < infos.Length; i++)
				{
					if (string.Equals(TempInfo.Name,infos[i].Name))
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					tempList.Add(TempInfo);
					continue;
				}

				if (bundleManifest.bundles.ContainsKey(TempInfo.Name))
					bundleManifest.bundles.Remove(TempInfo.Name);
			}

			bundleManifest.bundleInfos = tempList.ToArray();
		}

		


		/// <summary>
		/// 将BundleInfo数组转换为BundleList
		/// </summary>
		private static List<BundleInfo> ToList(BundleInfo[] _bundleInfos)
		{
			List<BundleInfo> itemList = new List<BundleInfo>();
			for (int i = 0; i < _bundleInfos.Length; i++)
			{
				itemList.Add(_bundleInfos[i]);
			}

			return itemList;
		}
	}
}
