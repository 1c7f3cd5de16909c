using System.Collections.Generic;
using SA.GoogleDoc;

/// <summary>
/// Every row of a data sheet, one T a row, read in order below the header.
/// </summary>
public class BaseDataContainer<T> where T : BaseData, new()
{
	private List<T> list = new List<T>();

	/// <summary>
	/// Reads rows until the first one whose first column is empty.
	/// </summary>
	public void Init(string docName)
	{
		list.Clear();
		for (int seq = 0; !string.IsNullOrEmpty(API.GetValue<string>(docName, seq + 1, 0, 0)); seq++)
		{
			T data = new T();
			data.Init(docName, seq);
			list.Add(data);
		}
	}

	public T GetData(int index)
	{
		return list[index];
	}
}
