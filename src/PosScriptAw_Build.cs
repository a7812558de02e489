/*
 * A script node that opens the action wheel with IsPerson when the interface manager is an
 * IMoeInterfaceManager; otherwise In does nothing. Out always reports true.
 */
using UnityEngine;
using Phoenix;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Ui;

using Phoenix.Ui.Moe;

[NodePath("Interfaces/Action Wheel")]
[FriendlyName("Build Action Wheel")]
public class PosScriptAw_Build : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out
    {
        get
        {
            return true;
        }
    }
    
    public void In(bool IsPerson)
    {
        IMoeInterfaceManager moeManager = LogicManager.InterfaceManager as IMoeInterfaceManager;
        if (moeManager != null)
        {
            moeManager.ActionWheel.Display(IsPerson);
        }
    }
}
