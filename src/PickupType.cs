/// <summary>
/// Three power-up kinds, numbered from 0 in declaration order.
/// </summary>
public enum PickupType
{
	Speed,
	Shield,
	Magnet
}
