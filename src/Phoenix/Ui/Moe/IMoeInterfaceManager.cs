/*
 * Interface manager extended with an action wheel and a cellphone.
 */
using Phoenix.Gameplay;
using Phoenix.Utilities;
using UnityEngine;

namespace Phoenix.Ui.Moe {
    public interface IMoeInterfaceManager : IInterfaceManager {
        IActionWheel ActionWheel { get; }
        ICellphone Cellphone { get; }
    }
}
