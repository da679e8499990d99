/*
 * Enumerates the item kinds, valued 0 to 2 in order.
 */
namespace PelmeVo
{

	public enum EItemType
	{
		RiceBall,
		Money,
		Rabbit,

	}
}
