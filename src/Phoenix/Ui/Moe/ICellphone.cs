/*
 * Cellphone UI that opens, shows a puzzle dossier, adds messages by name, direction and line ID,
 * clears, and reports whether it is open.
 */
using UnityEngine;
using Phoenix.Gameplay;

namespace Phoenix.Ui.Moe {
    public interface ICellphone {
        void Show ();
        void ShowDossier (string puzzleName);
        void Dismiss ();
        void NewMessage (string name, bool isTo, string lineID, bool ShowMessage);
        void Clear ();
        bool IsOpen ();
    }
}
