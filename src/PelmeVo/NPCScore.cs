/*
 * Result entry for one NPC type; SumScore is base score times survivors, for example 100 × 4 =
 * 400.
 */
namespace PelmeVo
{
	/// <summary>
	///	リザルト画面用のスコアクラス
	/// </summary>
	public class NPCScore
	{
		public ENPCType m_type;
		public int m_baseScore;
		public int m_count;

		public  int SumScore { get { return m_baseScore * m_count; } }
	}
}
