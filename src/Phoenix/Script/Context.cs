using System;
using System.Collections.Generic;

using UnityEngine;

namespace Phoenix.Script
{
	/// <summary>
	/// The variables and event nodes of one compiled script (the global variables, the global
	/// diagrams or a scene's diagram). The generated classes declare their variables and node
	/// bindings in their constructors.
	/// </summary>
	public abstract class Context
	{
		private List<ContextVariable> variables = new List<ContextVariable>();
		private Dictionary<string, ContextVariable> variablesByName = new Dictionary<string, ContextVariable>();
		private List<NodeBinding> bindings = new List<NodeBinding>();
		private List<string> subroutines = new List<string>();
		private Context globalVariables;

		/// <summary>
		/// Declares a variable; its live value starts as a copy of the default.
		/// </summary>
		protected void Declare<T>(string name, bool persistent, T defaultValue)
		{
			ContextVariable variable = new ContextVariable(name, typeof(T), persistent, defaultValue);
			variables.Add(variable);
			variablesByName.Add(name, variable);
		}

		/// <summary>
		/// Declares an event node that lives as a component on a scene object: Init finds the
		/// object by name (null names the object the context is initialized with), takes its
		/// component of that type or adds one, and hands it to connect once.
		/// </summary>
		protected void Bind<T>(string gameObjectName, Action<T> connect) where T : Component
		{
			if (typeof(T).GetCustomAttributes(typeof(NodeBindAsComponent), true).Length == 0)
			{
				throw new ArgumentException(typeof(T).Name + " is not a node bound as a component.");
			}
			NodeBinding binding = new NodeBinding();
			binding.gameObjectName = gameObjectName;
			binding.nodeType = typeof(T);
			binding.connect = delegate(Component node) { connect((T)node); };
			bindings.Add(binding);
		}

		/// <summary>
		/// Declares a subroutine of the diagram with no nodes in it: Init registers it with the
		/// interface manager, and a call returns at once.
		/// </summary>
		protected void Subroutine(string name)
		{
			subroutines.Add(name);
		}

		/// <summary>
		/// Gives the context the global variables, which Get and Set reach for names it does not
		/// declare itself.
		/// </summary>
		public void SetGlobalVariables(Context globals)
		{
			globalVariables = globals;
		}

		/// <summary>
		/// Throws KeyNotFoundException for an unknown name and InvalidCastException for another type.
		/// </summary>
		public T Get<T>(string name)
		{
			return (T)Find(name).Value;
		}

		/// <summary>
		/// Throws KeyNotFoundException for an unknown name and InvalidCastException for a value the
		/// variable cannot hold.
		/// </summary>
		public void Set<T>(string name, T value)
		{
			ContextVariable variable = Find(name);
			object val = value;
			if (val == null ? variable.Type.IsValueType : !variable.Type.IsInstanceOfType(val))
			{
				throw new InvalidCastException(name + " cannot hold a " + (val == null ? "null" : val.GetType().Name) + ".");
			}
			variable.Value = val;
		}

		/// <summary>
		/// The declared variables of exactly that type, in declaration order.
		/// </summary>
		public IList<ContextVariable> VariablesWithType(Type type)
		{
			List<ContextVariable> found = new List<ContextVariable>();
			foreach (ContextVariable variable in variables)
			{
				if (variable.Type == type)
				{
					found.Add(variable);
				}
			}
			return found;
		}

		/// <summary>
		/// Sets every variable back to a fresh copy of its default.
		/// </summary>
		public void Reset()
		{
			foreach (ContextVariable variable in variables)
			{
				variable.Value = Copy(variable.DefaultValue);
			}
		}

		/// <summary>
		/// Every variable takes what the loader gives for it; the loader is handed a fresh copy of
		/// the default to give back when it has nothing stored.
		/// </summary>
		public void Load(IContextLoader loader)
		{
			foreach (ContextVariable variable in variables)
			{
				variable.Value = loader.Load(variable.Type, variable.Name, variable.Persistent, Copy(variable.DefaultValue));
			}
		}

		public void Save(IContextSaver saver)
		{
			foreach (ContextVariable variable in variables)
			{
				saver.Save(variable.Type, variable.Name, variable.Persistent, variable.Value);
			}
		}

		/// <summary>
		/// Binds the event nodes declared with Bind; a node already connected is not connected
		/// again.
		/// </summary>
		public void Init(GameObject gameObject)
		{
			foreach (string name in subroutines)
			{
				Phoenix.LogicManager.LogicManager.InterfaceManager.AddSubroutine(name, new EmptySubroutine(name));
			}
			foreach (NodeBinding binding in bindings)
			{
				GameObject target = binding.gameObjectName == null ? gameObject : GameObject.Find(binding.gameObjectName);
				if (target == null)
				{
					Debug.LogWarning("Can't bind " + binding.nodeType.Name + ": no object " + binding.gameObjectName + ".");
					continue;
				}
				Component node = target.GetComponent(binding.nodeType);
				if (node == null)
				{
					node = target.AddComponent(binding.nodeType);
				}
				if (node != binding.connected)
				{
					binding.connect(node);
					binding.connected = node;
				}
			}
		}

		private ContextVariable Find(string name)
		{
			ContextVariable variable;
			if (name != null && variablesByName.TryGetValue(name, out variable))
			{
				return variable;
			}
			if (globalVariables != null)
			{
				return globalVariables.Find(name);
			}
			throw new KeyNotFoundException("No script variable " + name + ".");
		}

		/// <summary>
		/// Mutable values (InventoryItem) are cloned so that no two holders share one.
		/// </summary>
		internal static object Copy(object value)
		{
			ICloneable cloneable = value as ICloneable;
			if (cloneable != null && !(value is string))
			{
				return cloneable.Clone();
			}
			return value;
		}

		private class EmptySubroutine : Phoenix.Gameplay.IAction
		{
			public EmptySubroutine(string name)
			{
				Name = name;
			}

			public string Name { get; set; }
			public string ScriptName { get; set; }

			public void Trigger()
			{
				Phoenix.LogicManager.LogicManager.InterfaceManager.ReturnFromSubroutine(Name);
			}
		}

		private class NodeBinding
		{
			public string gameObjectName;
			public Type nodeType;
			public Action<Component> connect;
			public Component connected;
		}
	}
}
