/*
 * A script node whose In adds an action named "Analyze" to the action wheel when the interface
 * manager is an IMoeInterfaceManager. Triggering that action raises this node's Triggered event
 * with the node as sender and null arguments. Nothing happens if no handler is attached.
 */
using UnityEngine;
using Phoenix;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Ui;

using Phoenix.Ui.Moe;

[NodePath("Interfaces/Action Wheel")]
[FriendlyName("Propose Analyze Action")]
public class PosScriptAw_ProposeAnalyze : PosScriptLogic
{
    #region PosScriptLogic
    public event System.EventHandler Triggered;
    #endregion // PosScriptLogic

    public void In()
    {
        IMoeInterfaceManager moeManager = LogicManager.InterfaceManager as IMoeInterfaceManager;
        if (moeManager != null)
        {
            moeManager.ActionWheel.AddAction(new Action(this, "Analyze"));
        }
    }

    /// <summary>
    /// Each In call adds a new Action holding a back-reference to this node.
    /// </summary>
    internal class Action : IAction
    {
        protected PosScriptAw_ProposeAnalyze parent;

        public Action(PosScriptAw_ProposeAnalyze parent, string name)
        {
            this.parent = parent;
            Name = name;
        }

        public string Name { get; protected set;}

        public string ScriptName { get { return Name; } }

        public void Trigger()
        {
            if (parent.Triggered != null)
                parent.Triggered(parent, null);
        }
    }
}
