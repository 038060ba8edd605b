// Stand-in for Unity's UI Toolkit (UnityEngine.UIElements): a tree of named elements read from UXML
// text, with the display and colour styles and the event callbacks the game's scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public enum DisplayStyle { Flex, None }

    public class Style
    {
        public DisplayStyle display = DisplayStyle.Flex;
        public Color color;
    }

    public class ClickEvent { }

    public class PointerEnterEvent { }

    public class VisualElement
    {
        public string name;
        public readonly Style style = new Style();
        public readonly List<VisualElement> children = new List<VisualElement>();
        readonly List<(Type type, Action<object> callback)> callbacks = new List<(Type, Action<object>)>();

        /// <summary>The first descendant of type T with the given name, depth first, or null.</summary>
        public T Q<T>(string name) where T : VisualElement
        {
            foreach (var child in children)
            {
                var found = child.name == name && child is T match ? match : child.Q<T>(name);
                if (found != null) return found;
            }
            return null;
        }

        public void RegisterCallback<T>(Action<T> callback) => callbacks.Add((typeof(T), evt => callback((T)evt)));

        /// <summary>Hands the event to the callbacks registered for its type.</summary>
        public void SendEvent(object evt)
        {
            foreach (var (type, callback) in callbacks.ToList())
                if (type == evt.GetType()) callback(evt);
        }
    }

    public class TextElement : VisualElement
    {
        public string text = "";
    }

    public class Label : TextElement { }

    public class Button : TextElement { }

    /// <summary>A view read from UXML: VisualElement, Label and Button elements with name and text, nested as written.</summary>
    public class VisualTreeAsset
    {
        readonly XElement uxml;

        public VisualTreeAsset(string uxmlText) => uxml = XElement.Parse(uxmlText);

        public VisualElement CloneTree() => Build(uxml);

        static VisualElement Build(XElement source)
        {
            VisualElement element = source.Name.LocalName switch
            {
                "Label" => new Label { text = (string)source.Attribute("text") ?? "" },
                "Button" => new Button { text = (string)source.Attribute("text") ?? "" },
                _ => new VisualElement()
            };
            element.name = (string)source.Attribute("name");
            element.children.AddRange(source.Elements().Select(Build));
            return element;
        }
    }

    public class UIDocument : MonoBehaviour
    {
        public VisualTreeAsset visualTreeAsset;
        VisualElement root;

        public VisualElement rootVisualElement => root ??= visualTreeAsset.CloneTree();
    }
}
