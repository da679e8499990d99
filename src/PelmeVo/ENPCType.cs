/*
 * NPC kinds; ResultManager casts each value to a score-list index.
 */
namespace PelmeVo
{

	public enum ENPCType
	{
		Man,
		Woman,
		King,
		ManFat,
	}
}
