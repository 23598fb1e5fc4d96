using UnityEngine;

namespace SELBETO
{
	/// <summary>
	/// 版本
	/// </summary>
	[System.Serializable]
	public class AppVirsion
	{
		//版本号
		public string Virsion;
		//服务器路径
		public string ServerPath;
		//下载路径
		public string UpdateFile;
		//本地文件路径
		public string AssetPath;
	}
}
