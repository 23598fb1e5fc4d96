/// <summary>
/// 数据控制器
/// </summary>
public interface IDataControl
{ 
	/// <summary>
	/// T must be a reference type. _id selects the data to get.
	/// </summary>
	void GetData<T>(string _id)where T:class;
}
