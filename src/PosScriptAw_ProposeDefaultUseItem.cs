/*
 * A script node whose In registers an action named "Inventory" through AddDefaultUseItem when the
 * interface manager is an IMoeInterfaceManager. Triggering it raises this node's Triggered event
 * with the node as sender and null arguments, and does nothing if no handler is attached.
 */
using UnityEngine;
using Phoenix;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Ui;

using Phoenix.Ui.Moe;

[NodePath("Interfaces/Action Wheel")]
[FriendlyName("Propose Default Use Item Action")]
public class PosScriptAw_ProposeDefaultUseItem : PosScriptLogic
{
    #region PosScriptLogic
    public event System.EventHandler Triggered;
    #endregion // PosScriptLogic

    public void In()
    {
        IMoeInterfaceManager moeManager = LogicManager.InterfaceManager as IMoeInterfaceManager;
        if (moeManager != null)
        {
            moeManager.ActionWheel.AddDefaultUseItem(new Action(this, "Inventory"));
        }
    }

    internal class Action : IAction
    {
        protected PosScriptAw_ProposeDefaultUseItem parent;

        public Action(PosScriptAw_ProposeDefaultUseItem parent, string name)
        {
            this.parent = parent;
            Name = name;
        }

        public string Name { get; protected set;}

        /// <summary>
        /// ScriptName returns the name given at construction.
        /// </summary>
        public string ScriptName { get { return Name; } }

        public void Trigger()
        {
            if (parent.Triggered != null)
                parent.Triggered(parent, null);
        }
    }
}
