/*
 * Keeps an ordered list of child controls and draws them by calling each child's OnGUI in the
 * order they were added. Add and Remove ignore null, and Childs exposes the live list rather than
 * a copy.
 */
namespace Phoenix.Ui
{
    using System.Collections.Generic;

    public class Container : Control, IContainer
    {
        protected List<IControl> childs = new List<IControl>();

        public Container() : base()
        {
        }

        public IEnumerable<IControl> Childs
        {
            get { return this.childs; }
        }

        public virtual void Add(IControl child)
        {
            if (child != null)
            {
                // Duplicates are not checked, so adding the same child twice makes it draw twice
                // in each pass.
                this.childs.Add(child);
            }
        }

        public virtual void Remove(IControl child)
        {
            if (child != null)
            {
                this.childs.Remove(child);
            }
        }

        public override void OnGUI()
        {
            foreach (var item in this.childs)
            {
                item.OnGUI();
            }
        }

        protected virtual void OnContentPostGUI()
        {
        }
    }
}
