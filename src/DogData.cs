using SA.GoogleDoc;


/// <summary>
/// 강아지 정보
/// </summary>
public class DogData : BaseDataContainer<DogData.Data>
{
	/// <summary>
	/// 강아지 데이터
	/// </summary>
	public class Data : BaseData
	{
		private const int INDEX_NAME = 2;
		private const int INDEX_DESC = 3;
		private const int INDEX_BONUS_POINT = 4;
		private const int INDEX_GRADE = 5;
		/// <summary>
		/// Four gift columns, 6 to 9; gifts always has this many entries.
		/// </summary>
		private static int[] INDEX_GIFT = new int[] { 6, 7, 8, 9 };

		/// <summary>
		/// 강아지 이름
		/// </summary>
		public string name;

		/// <summary>
		/// 강아지 설명
		/// </summary>
		public string desc;

		/// <summary>
		/// 기본 지급 점수
		/// </summary>
		public int bonusPoint;

		/// <summary>
		/// 최대 레벨
		/// </summary>
		public int maxLevel;
		
		/// <summary>
		/// 강아지 등급
		/// </summary>
		public int grade;

		/// <summary>
		/// 추가 상품
		/// </summary>
		public float[] gifts;

		/// <summary>
		/// 데이터를 초기화 한다
		/// </summary>
		/// <param name="docName">문서명</param>
		/// <param name="seq">번호</param>
		public override void Init(string docName, int seq)
		{
			base.Init(docName, seq);

			// The sheet row is seq plus one, so seq 0 reads row 1.
			int row = seq + 1;

			name = API.GetValue<string>(docName, row, INDEX_NAME, 0);
			desc = API.GetValue<string>(docName, row, INDEX_DESC, 0);
			bonusPoint = API.GetValue<int>(docName, row, INDEX_BONUS_POINT, 0);

			grade = API.GetValue<int>(docName, row, INDEX_GRADE, 0);

			// Data never caps the level; maxLevel is always int.MaxValue.
			maxLevel = int.MaxValue;

			int cnt = INDEX_GIFT.Length;
			gifts = new float[cnt];
			for( int i = 0; i < cnt; i ++)
			{
				gifts[i] = API.GetValue<float>(docName, row, INDEX_GIFT[i], 0);
			}
		}
	}
}
