// Stand-in for TextMesh Pro (TMPro). Not the text renderer: text components keep their text,
// colour and size; the dropdown keeps its options and value and opens its list as child objects.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36;
        public bool enableVertexGradient;
        public float alpha { get => color.a; set => color = new Color(color.r, color.g, color.b, value); }
        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public TMP_Text captionText;
        int v;
        public int value
        {
            get => v;
            set
            {
                int c = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (c == v) return;
                v = c;
                RefreshShownValue();
                onValueChanged.Invoke(c);
            }
        }
        public void ClearOptions() { options.Clear(); v = 0; RefreshShownValue(); }
        public void AddOptions(List<string> texts) { foreach (var t in texts) options.Add(new OptionData(t)); RefreshShownValue(); }
        public void RefreshShownValue() { if (captionText != null) captionText.text = v < options.Count ? options[v].text : ""; }

        /// <summary>Opens the list: a "Dropdown List" child whose content holds the inactive item
        /// template and one "Item i: text" toggle per option, with a "Scrollbar" beside it.</summary>
        public void Show()
        {
            if (!interactable || transform.Find("Dropdown List") != null) return;
            var list = new GameObject("Dropdown List", true);
            list.transform.SetParent(transform, false);
            var viewport = new GameObject("Viewport", true);
            viewport.transform.SetParent(list.transform, false);
            var content = new GameObject("Content", true);
            content.transform.SetParent(viewport.transform, false);
            var template = new GameObject("Item", true);
            template.transform.SetParent(content.transform, false);
            template.SetActive(false);
            for (int i = 0; i < options.Count; i++)
            {
                var item = new GameObject("Item " + i + ": " + options[i].text, true);
                item.transform.SetParent(content.transform, false);
                var toggle = item.AddComponent<Toggle>();
                toggle.isOn = i == v;
                int index = i;
                toggle.onValueChanged.AddListener(on => { if (on) { value = index; Hide(); } });
            }
            var scrollbar = new GameObject("Scrollbar", true);
            scrollbar.transform.SetParent(list.transform, false);
            scrollbar.AddComponent<Scrollbar>().direction = Scrollbar.Direction.BottomToTop;
            if (UnityEngine.EventSystems.EventSystem.current != null && content.transform.childCount > 1)
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(content.transform.GetChild(v + 1).gameObject);
        }

        /// <summary>Cancel closes an open list; like the real one's fade, it is gone at the end of the frame.</summary>
        void Update()
        {
            var list = transform.Find("Dropdown List");
            if (list != null && Input.GetButtonDown("Cancel")) Destroy(list.gameObject);
        }

        public void Hide()
        {
            var list = transform.Find("Dropdown List");
            if (list != null) DestroyImmediate(list.gameObject);
        }
    }
}
