/*
 * Ownership states for an inventory item: not owned, owned, or ever owned.
 */
namespace Phoenix.Gameplay
{
	public enum InventoryItemStatus
	{
		NotOwned,
		Own,
		EverOwned
	}
}
