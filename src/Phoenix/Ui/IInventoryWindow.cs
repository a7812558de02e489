/*
 * Inventory window that attaches look and hand actions to items, plus a combine action that links
 * two existing items to a new item.
 */
using Phoenix.Gameplay;

using UnityEngine;

namespace Phoenix.Ui
{
	public interface IInventoryWindow
	{
		void Refresh();
		void Dismiss();
		void SlowDismiss();
		void SetItemActions(InventoryItem invItem, IAction lookAction, IAction handAction);
		void SetCombineAction(InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem, IAction combineAction);
		void Clear();
	}
}
