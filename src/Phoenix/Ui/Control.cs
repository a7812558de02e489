/*
 * Base UI element holding a screen rectangle, a visibility flag and a name. It raises
 * OnBoundsChanged when the rectangle moves or resizes by at least a whole pixel. Position writes
 * through Bounds, so a move raises the event in the same way.
 */
namespace Phoenix.Ui
{
    using UnityEngine;

    public class Control : IControl
    {
        protected Rect bounds;
        public event BoundsChanged OnBoundsChanged;

        public Control()
        {
        }

        /// <summary>
        /// Each field is truncated to int before comparing, so 10.2 and 10.9 count as equal, while
        /// 10.9 and 11.0 do not.
        /// </summary>
        protected static bool CompareRectInt(Rect r1, Rect r2)
        {
            return (int)r1.x == (int)r2.x && (int)r1.y == (int)r2.y && (int)r1.width == (int)r2.width && (int)r1.height == (int)r2.height;
        }

        protected virtual void ChangeBounds(Rect value)
        {
            // The field is set before the event fires, so handlers already read the new bounds.
            this.bounds = value;
            if (this.OnBoundsChanged != null)
            {
                this.OnBoundsChanged(this);
            }
        }

        public Rect Bounds
        {
            get
            {
                return this.bounds;
            }

            set
            {
                if (!CompareRectInt(this.bounds, value))
                {
                    this.ChangeBounds(value);
                }
                else
                {
                    // A sub-pixel change is still stored, just without raising the event.
                    this.bounds = value;
                }
            }
        }

        public bool IsVisible { get; set; }

        public Vector2 Position
        {
            get { return new Vector2(this.bounds.x, this.bounds.y); }

            set
            {
                // Width and height are copied from the current bounds, so only the corner moves.
                var newBounds = new Rect(this.bounds);
                newBounds.x = value.x;
                newBounds.y = value.y;
                this.Bounds = newBounds;
            }
        }

        public string Name { get; set; }

        public virtual void OnGUI()
        {
        }
    }
}
