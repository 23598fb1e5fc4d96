/*
 * Serializable bundle records with an identifier, path, two name fields, a Type defaulting to
 * "ANATOMY", Resume text and IsInit defaulting true, plus a wrapper holding a list of them.
 */
using System.Collections.Generic;
using UnityEngine;


namespace SELBETO
{
	[System.Serializable]
	public class BundleInfoData
	{
		public string ModelIdentifier;
		public string BundlePath;
		public string NameCN;
		public string NameEN;
		public string Type = "ANATOMY";
		public string Resume;
		public bool IsInit = true;
	}

	[System.Serializable]
	public class BundleInfoDataList
	{
		[SerializeField]
		public List<BundleInfoData> BundleInfoDatas = new List<BundleInfoData>();
	}
}
