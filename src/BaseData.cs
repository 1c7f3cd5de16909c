/// <summary>
/// One row of a data sheet.
/// </summary>
public class BaseData
{
	/// <summary>
	/// The row's number in its container, from 0.
	/// </summary>
	public int index;

	/// <summary>
	/// 데이터를 초기화 한다
	/// </summary>
	/// <param name="docName">문서명</param>
	/// <param name="seq">번호</param>
	public virtual void Init(string docName, int seq)
	{
		index = seq;
	}
}
