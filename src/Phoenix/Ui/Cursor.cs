/*
 * Provides a mouse cursor with normal, hover and active images. Each image is either a single
 * texture or an animated sequence loaded lazily from Resources under the Cursors folder. An
 * optional overlay texture can circle around a point. Draw picks the image for the current state,
 * places it so the hotspot sits under the mouse, and scales everything by the UI scale factor.
 * Each read of Normal, Hover or Active advances that state's animation timer by the frame time, so
 * a state should be read once per drawn frame. Dispose unloads only textures that were loaded by
 * name.
 */
namespace Phoenix.Ui
{
    using System.Collections.Generic;
    using UnityEngine;

    public class Cursor : System.IDisposable, ICursor
    {
        protected string normal;
        protected float normalTime;
        protected string hover;
        protected float hoverTime;
        protected string active;
        protected float activeTime;
        protected string rotatingOverlay;
        protected Texture2D rotatingOverlayTexture;
        /// <summary>
        /// One frame list per state. The first frame shows for the first-frame time, and each later
        /// frame shows for the other-frame time.
        /// </summary>
        protected List<Texture2D> normalTextures = new List<Texture2D>();
        protected float normalFirstFrameTime = 1;
        protected float normalOtherFrameTime = 0.1f;
        protected List<Texture2D> hoverTextures = new List<Texture2D>();
        protected float hoverFirstFrameTime = 1;
        protected float hoverOtherFrameTime = 0.1f;
        protected List<Texture2D> activeTextures = new List<Texture2D>();
        protected float activeFirstFrameTime = 1;
        protected float activeOtherFrameTime = 0.1f;
        protected Vector2 hotSpot;
        /// <summary>
        /// Overlay angle in radians. It grows by RotatingOverlaySpeed on each drawn frame and is
        /// never wrapped.
        /// </summary>
        float currentAngle = 0;

        /// <summary>
        /// The name fields stay null here, so nothing is loaded from Resources and Dispose leaves
        /// these textures alone.
        /// </summary>
        public Cursor(string name, string type, Texture2D normal, Texture2D hover, Texture2D active, Vector2 hotSpot)
        {
            this.Name = name;
            this.Type = type;
            this.normalTextures.Clear();
            this.normalTextures.Add(normal);
            this.hoverTextures.Clear();
            this.hoverTextures.Add(hover);
            this.activeTextures.Clear();
            this.activeTextures.Add(active);
            this.hotSpot = hotSpot;
        }

        /// <summary>
        /// Textures load on the first read of each state. The frame times only matter when a name
        /// resolves to more than one texture.
        /// </summary>
        public Cursor(string name, string type,
            string normalName, float normalFirstFrame, float normalOtherFrame,
            string hoverName, float hoverFirstFrame, float hoverOtherFrame,
            string activeName, float activeFirstFrame, float activeOtherFrame,
            Vector2 hotSpot)
        {
            this.Name = name;
            this.Type = type;
            this.normal = normalName;
            this.normalFirstFrameTime = normalFirstFrame;
            this.normalOtherFrameTime = normalOtherFrame;
            this.hover = hoverName;
            this.hoverFirstFrameTime = hoverFirstFrame;
            this.hoverOtherFrameTime = hoverOtherFrame;
            this.active = activeName;
            this.activeFirstFrameTime = activeFirstFrame;
            this.activeOtherFrameTime = activeOtherFrame;
            this.hotSpot = hotSpot;
        }

        /// <summary>
        /// The texture loads once and is cached in the ref field. A failed load leaves null, so the
        /// next call tries again.
        /// </summary>
        protected static Texture2D GetTexture(string name, ref Texture2D texRef)
        {
            if (texRef == null)
            {
                texRef = Resources.Load("Cursors/" + name, typeof(Texture2D)) as Texture2D;
            }

            return texRef;
        }

        /// <summary>
        /// The list is reloaded only while it is empty or starts with null, so a loaded set is
        /// kept. Assets at the path that are not textures are skipped, and frames follow the order
        /// LoadAll returns.
        /// </summary>
        protected static void GetTextures(string name, List<Texture2D> texRefs)
        {
            if (texRefs.Count == 0 || texRefs[0] == null)
            {
                texRefs.Clear();
                var loadedTex = Resources.LoadAll("Cursors/" + name);
                foreach (var load in loadedTex)
                {
                    var tex = load as Texture2D;
                    if (tex != null)
                    {
                        texRefs.Add(tex);
                    }
                }
            }
        }

        public string Name { get; set; }
        public string Type { get; set; }

        public Vector3 RotatingOverlayCoords { get; set; }

        public Vector2 HotSpot
        {
            get
            {
                // An x of float.MinValue marks an unset hotspot, which becomes the centre of the
                // normal texture: 32x48 gives (16, 24), and a missing texture gives (16, 16). The
                // result is written back, so later reads skip this step, and reading Normal here
                // also advances its timer.
                if (hotSpot.x == float.MinValue)
                {
                    var normal = this.Normal;
                    if (normal == null)
                    {
                        hotSpot.x = 16;
                        hotSpot.y= 16;
                    }
                    else
                    {
                        hotSpot.x = normal.width / 2f;
                        hotSpot.y = normal.height / 2f;
                    }
                }
                return hotSpot;
            }
            set
            {
                hotSpot = value;
            }
        }
        public Texture2D Normal
        {
            get
            {
                // With a name set, the list is refilled from resources whenever it is empty or
                // starts with null.
                if (normal != null)
                {
                    GetTextures(normal, normalTextures);
                }

                if (normalTextures.Count != 0 && normalTextures[0] != null)
                {
                    if (normalTextures.Count > 1)
                    {
                        var texNum = 0;
                        // Example with first-frame time 1, other-frame time 0.1 and 5 frames: at
                        // time 1.25 the index is floor(0.25/0.1) = 2. At 1.5 it is 5, past the
                        // last index 4, so playback restarts at frame 0 and the timer resets.
                        if (normalTime > normalFirstFrameTime)
                        {
                            texNum = Mathf.FloorToInt((normalTime - normalFirstFrameTime) / normalOtherFrameTime);
                            if (texNum >= normalTextures.Count)
                            {
                                texNum = 0;
                                normalTime = 0;
                            }
                        }

                        // Time advances after the frame is chosen, so each read shows the frame
                        // for the time before that read.
                        normalTime += Time.deltaTime;
                        return normalTextures[texNum];
                    }
                    else
                    {
                        return normalTextures[0];
                    }
                }
                return null;
            }
            set
            {
                // Replaces the whole sequence with one texture. When a name is also set, the
                // texture is kept unless it is null, which triggers a reload on the next read.
                normalTextures.Clear();
                normalTextures.Add(value);
            }
        }
        public Texture2D Hover
        {
            get
            {
                if (hover != null)
                {
                    GetTextures(hover, hoverTextures);
                }

                // Hover uses the same frame selection as Normal, with the hover list and timer.
                if (hoverTextures.Count != 0 && hoverTextures[0] != null)
                {
                    if (hoverTextures.Count > 1)
                    {
                        var texNum = 0;
                        if (hoverTime > hoverFirstFrameTime)
                        {
                            texNum = Mathf.FloorToInt((hoverTime - hoverFirstFrameTime) / hoverOtherFrameTime);
                            if (texNum >= hoverTextures.Count)
                            {
                                texNum = 0;
                                hoverTime = 0;
                            }
                        }

                        hoverTime += Time.deltaTime;
                        return hoverTextures[texNum];
                    }
                    else
                    {
                        return hoverTextures[0];
                    }
                }
                return null;
            }
            set
            {
                hoverTextures.Clear();
                hoverTextures.Add(value);
            }
        }
        public Texture2D Active
        {
            get
            {
                if (active != null)
                {
                    GetTextures(active, activeTextures);
                }

                // Active uses the same frame selection as Normal, with the active list and timer.
                if (activeTextures.Count != 0 && activeTextures[0] != null)
                {
                    if (activeTextures.Count > 1)
                    {
                        var texNum = 0;
                        if (activeTime > activeFirstFrameTime)
                        {
                            texNum = Mathf.FloorToInt((activeTime - activeFirstFrameTime) / activeOtherFrameTime);
                            if (texNum >= activeTextures.Count)
                            {
                                texNum = 0;
                                activeTime = 0;
                            }
                        }

                        activeTime += Time.deltaTime;
                        return activeTextures[texNum];
                    }
                    else
                    {
                        return activeTextures[0];
                    }
                }
                return null;
            }
            set
            {
                activeTextures.Clear();
                activeTextures.Add(value);
            }
        }
        public Texture2D RotatingOverlay
        {
            get
            {
                // With a name, the texture is loaded and cached on the first read. Without one, a
                // texture given through the setter is returned as it is.
                if (this.rotatingOverlay != null)
                {
                    return GetTexture(this.rotatingOverlay, ref this.rotatingOverlayTexture);
                }
                return this.rotatingOverlayTexture;
            }
            set
            {
                this.rotatingOverlayTexture = value;
            }
        }
        public string RotatingOverlayName
        {
            get
            {
                return this.rotatingOverlay;
            }

            set
            {
                this.rotatingOverlay = value;
                // Clearing the cached texture makes the next read load the new name.
                this.rotatingOverlayTexture = null;
            }
        }
        public float RotatingOverlaySpeed { get; set; }

        public virtual void Draw(Vector3 inputMousePos, bool isHover, bool isActive, string hoverText)
        {
            // Active takes priority over hover, and each state falls back to the normal texture
            // when its own texture is missing. Each state is read at most once, since every read
            // also advances its timer.
            var tex = this.Normal;
            var sizeTex = tex;
            // Hover is not read at all when active wins, so the hover timer does not advance in
            // that frame.
            var activeTex = isActive ? this.Active : null;
            var hoverTex = isHover && activeTex == null ? this.Hover : null;
            if (activeTex != null)
            {
                tex = activeTex;
            }
            else if (hoverTex != null)
            {
                tex = hoverTex;
            }

            // Nothing is drawn when no state has a texture.
            if (tex == null)
            {
                return;
            }
            float scale = PosUiFitter.GetScaleFactor();
            // The incoming y is flipped against Screen.height to get a top-down GUI coordinate.
            var rect = DrawRectForPosition(new Vector2(inputMousePos.x, Screen.height - inputMousePos.y), sizeTex != null ? sizeTex : tex);

            GUI.DrawTexture(rect, tex);

            if (RotatingOverlay != null)
            {
                // The x and y of RotatingOverlayCoords give the orbit centre relative to the
                // cursor rect's top-left, and z gives the radius; all three are scaled. With scale
                // 2 and coords (10, 10, 5), the centre is 20,20 px from the corner and the radius
                // is 10.
                var rotCoords = RotatingOverlayCoords * scale;
                var rotX = (Mathf.Cos(currentAngle) * rotCoords.z) + rotCoords.x + rect.x;
                var rotY = (Mathf.Sin(currentAngle) * rotCoords.z) + rotCoords.y + rect.y;
                var rotTex = RotatingOverlay;
                var rotWidth = rotTex.width * scale;
                var rotHeight = rotTex.height * scale;
                // The overlay rect is centred on the orbit point.
                var rotRect = new Rect(rotX - rotWidth * 0.5f, rotY - rotHeight * 0.5f, rotWidth, rotHeight);
                GUI.DrawTexture(rotRect, rotTex);
                // Speed is added per drawn frame rather than per second, so the turn rate depends
                // on frame rate.
                currentAngle += RotatingOverlaySpeed;
            }

            if (hoverText != null && hoverText.Length > 0)
            {
                // The hover text is anchored lower-left, 2 scaled pixels above the top edge of the
                // cursor rect.
                PosUiHotspots.DrawHotspot(hoverText, new Vector3(rect.x, rect.y - (2 * scale), 0f), TextAnchor.LowerLeft);
            }
        }

        /// <summary>
        /// Sizes the rect by the normal texture, so a normal texture must exist. This read also
        /// advances the normal animation timer.
        /// </summary>
        public virtual Rect DrawRectForPosition(Vector2 mp)
        {
            return DrawRectForPosition(mp, this.Normal);
        }

        Rect DrawRectForPosition(Vector2 mp, Texture2D sizeTex)
        {
            var scale = PosUiFitter.GetScaleFactor();
            // The hotspot is in unscaled texture pixels, so it is scaled before being subtracted;
            // the size also comes from the normal texture in every state, or from the drawn
            // texture when the normal one is missing.
            var trueHotSpot = new Vector2(this.HotSpot.x * scale, this.HotSpot.y * scale);

            // Example: mouse at (100, 200), hotspot (16, 16) and scale 1.5 give a rect starting at
            // (76, 176).
            return new Rect(
                mp.x - trueHotSpot.x,
                mp.y - (trueHotSpot.y),
                sizeTex.width * scale,
                sizeTex.height * scale);
        }

        /// <summary>
        /// Each list is unloaded only if its name field is set, so textures from the texture
        /// constructor are never unloaded. The lists are cleared afterwards, so a later read with a
        /// name loads them again.
        /// </summary>
        public void Dispose()
        {
            if (this.normal != null && this.normalTextures.Count > 0)
            {
                foreach (var normalTexture in this.normalTextures)
                {
                    if (normalTexture != null)
                    {
                        Resources.UnloadAsset(normalTexture);
                    }
                }
                this.normalTextures.Clear();
            }

            if (this.hover != null && this.hoverTextures.Count > 0)
            {
                foreach (var hoverTexture in this.hoverTextures)
                {
                    if(hoverTexture != null)
                    {
                        Resources.UnloadAsset(hoverTexture);
                    }
                }
                this.hoverTextures.Clear();
            }

            if (this.active != null && this.activeTextures.Count > 0)
            {
                foreach (var activeTexture in this.activeTextures)
                {
                    if(activeTexture != null)
                    {
                        Resources.UnloadAsset(activeTexture);
                    }
                }
                this.activeTextures.Clear();
            }

            // The overlay is unloaded only when it came from a name. Clearing the cache lets a
            // later read load it again.
            if (this.rotatingOverlay != null && this.rotatingOverlayTexture != null)
            {
                Resources.UnloadAsset(this.rotatingOverlayTexture);
                this.rotatingOverlayTexture = null;
            }
        }
    }
}
