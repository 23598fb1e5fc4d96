namespace SELBETO {
	public class XmlUtil {
		public static void CreatXML<T>(string _path) where T : class {
		}

		/// <summary>
		/// 删除制定的Xml文件
		/// </summary>
		/// <param name="_path"></param>
		public static void DeleteXMLFile(string _path) {
			// How a missing path is handled is up to FileUtil.DeleteFile.
			FileUtil.DeleteFile(_path);
		}

		/// <summary>
		/// 添加Xml 文件里面的Item
		/// </summary>
		public static void AddXMLItem(string _path){

		}


	}
}
