/*
 * Action wheel displayed with a person flag and filled with actions and inventory item uses; its
 * delegates cover dismissal and the selection of one action.
 */
using Phoenix.Gameplay;
using UnityEngine;

namespace Phoenix.Ui.Moe {
    public delegate void ActionWheelDismissed();
    public delegate void ActionWheelSelected(IAction action);

    public interface IActionWheel {
        void Display(bool isPerson);
        void AddAction(IAction action);
        void AddUseItem(InventoryItem invItem, IAction action);
        void AddDefaultUseItem(IAction action);
        void Dismiss();

        bool Visible { get; }
    }
}
