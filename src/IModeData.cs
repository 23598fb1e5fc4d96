using System;
using System.Collections.Generic;

/// <summary>
/// Index is a string here, while tree menu data uses an int Index.
/// </summary>
public interface IModeData {

    /// <summary>
    /// 编号
    /// </summary>
	string ID { get; set; }

	/// <summary>
	/// 名称
	/// </summary>
    string Name { get; set; }

	/// <summary>
	/// 序列号
	/// </summary>
    string Index { get; set; }

	/// <summary>
	/// 子集
	/// </summary>
    List<IModeData> ChildData { get; set; }

}
