// Stand-in for TextMesh Pro: texts whose <link="id"> tags fill textInfo.linkInfo, input fields,
// and FindIntersectingLink through a plain layout (the visible characters side by side across the
// text's rectangle), so a tap can land on a link. Not TextMesh Pro's code.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_LinkInfo
    {
        internal string id;
        public int linkTextfirstCharacterIndex, linkTextLength;
        public string GetLinkID() { return id; }
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public int characterCount;
    }

    public class TMP_Text : MaskableGraphic
    {
        private string _text = string.Empty;
        public TMP_TextInfo textInfo { get; private set; } = new TMP_TextInfo();
        /// <summary>Stand-in only: the text as shown, without its tags.</summary>
        public string plainText { get; private set; } = string.Empty;

        public string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; Layout(); }
        }

        private void Layout()
        {
            var plain = new StringBuilder();
            var links = new List<TMP_LinkInfo>();
            TMP_LinkInfo? open = null;
            foreach (Match m in Regex.Matches(_text, "<[^>]*>|[^<]+|<"))
            {
                string part = m.Value;
                var link = Regex.Match(part, "^<link=\"?([^\">]*)\"?>$");
                if (link.Success) open = new TMP_LinkInfo { id = link.Groups[1].Value, linkTextfirstCharacterIndex = plain.Length };
                else if (part == "</link>" && open.HasValue)
                {
                    var l = open.Value;
                    l.linkTextLength = plain.Length - l.linkTextfirstCharacterIndex;
                    links.Add(l);
                    open = null;
                }
                else if (!(part.StartsWith("<") && part.EndsWith(">") && part.Length > 1)) plain.Append(part);
            }
            plainText = plain.ToString();
            textInfo = new TMP_TextInfo { linkInfo = links.ToArray(), characterCount = plain.Length };
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public string text = string.Empty;
    }

    public static class TMP_TextUtilities
    {
        /// <summary>The index of the link under the position, or -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector2 position, Camera camera)
        {
            Rect r = text.GetComponent<RectTransform>().rect;
            int count = text.textInfo.characterCount;
            if (count == 0 || !r.Contains(position)) return -1;
            int index = (int)((position.x - r.x) / r.width * count);
            var links = text.textInfo.linkInfo;
            for (int i = 0; i < links.Length; i++)
                if (index >= links[i].linkTextfirstCharacterIndex && index < links[i].linkTextfirstCharacterIndex + links[i].linkTextLength) return i;
            return -1;
        }
    }
}
