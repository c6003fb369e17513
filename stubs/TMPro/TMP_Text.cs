// Stand-in for TextMesh Pro's text components and input field: they hold their text and colour;
// one input field has focus at a time.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        private string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        /// <summary>
        /// How many times the text was marked for a full rebuild.
        /// </summary>
        public int DirtyCount { get; private set; }

        public virtual void SetAllDirty()
        {
            DirtyCount++;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        private static TMP_InputField focused;

        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public bool isFocused => focused == this;

        public void ActivateInputField()
        {
            focused = this;
        }

        public void DeactivateInputField()
        {
            if (focused == this)
                focused = null;
        }

        private void OnDisable()
        {
            DeactivateInputField();
        }
    }
}
