// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.EventSystems): graphics keep their
// state and meshes; nothing is drawn and no event system dispatches touches.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
        public static UIVertex simpleVert { get { return new UIVertex { color = new Color32(255, 255, 255, 255) }; } }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
    }

    public class EventSystem : UIBehaviour
    {
        /// <summary>No event system runs.</summary>
        public static EventSystem current { get { return null; } }
        public GameObject currentSelectedGameObject { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public readonly List<UIVertex> vertices = new List<UIVertex>();
        public int currentVertCount { get { return vertices.Count; } }
        public void Clear() { vertices.Clear(); }
        public void AddUIVertexQuad(UIVertex[] verts) { vertices.AddRange(verts); }
    }

    public abstract class Graphic : UIBehaviour
    {
        private Material ownMaterial;
        private Material setMaterial;
        internal bool verticesDirty = true;

        public Color color = Color.white;

        /// <summary>The mesh of the last canvas rebuild.</summary>
        public VertexHelper mesh { get; private set; }

        public virtual Material material
        {
            get { return setMaterial ?? (ownMaterial = ownMaterial ?? new Material { name = "Default UI Material" }); }
            set { setMaterial = value; }
        }

        /// <summary>
        /// Null here, where Unity's Graphic gives a plain white texture when nothing more specific
        /// is set.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public virtual void SetVerticesDirty() { verticesDirty = true; }
        /// <summary>
        /// Does nothing here; Unity's Graphic registers itself with the canvas update registry so
        /// its material is rebuilt.
        /// </summary>
        public virtual void SetMaterialDirty() { }

        internal void Rebuild()
        {
            verticesDirty = false;
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            mesh = vh;
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Vector3[] corners = new Vector3[4];
            rectTransform.GetLocalCorners(corners);
            UIVertex[] quad = new UIVertex[4];
            for (int i = 0; i < 4; i++) {
                quad[i] = UIVertex.simpleVert;
                quad[i].position = corners[i];
            }
            vh.AddUIVertexQuad(quad);
        }
    }

    public class MaskableGraphic : Graphic { }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public override Texture mainTexture { get { return texture; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public TextAnchor alignment;
        public int fontSize = 14;

        /// <summary>Lines times the line height; a line wraps at the width (one font size a character).</summary>
        public float preferredHeight
        {
            get {
                int perLine = Math.Max(1, (int)(rectTransform.sizeDelta.x / fontSize));
                int lines = 0;
                foreach (string line in (text ?? "").Split('\n')) {
                    lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
                }
                return lines * fontSize * 1.2f;
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class InputField : Selectable
    {
        public class OnChangeEvent
        {
            private readonly List<Action<string>> listeners = new List<Action<string>>();
            public void AddListener(Action<string> listener) { listeners.Add(listener); }
            public void Invoke(string value) { listeners.ForEach(l => l(value)); }
        }

        private string value = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return value; }
            set {
                string newValue = value ?? "";
                if (this.value == newValue) {
                    return;
                }
                this.value = newValue;
                onValueChanged.Invoke(newValue);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
    }

    public class GraphicRaycaster : UIBehaviour
    {
        /// <summary>
        /// Always int.MaxValue here; Unity's GraphicRaycaster gives the canvas sorting order for a
        /// screen-space overlay canvas and int.MinValue otherwise.
        /// </summary>
        public virtual int sortOrderPriority { get { return int.MaxValue; } }
    }
}
