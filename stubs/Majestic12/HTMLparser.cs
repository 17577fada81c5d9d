// Stand-in for the Majestic12 HTML parser: a small replacement over HtmlAgilityPack yielding open-tag, close-tag
// and text chunks in document order, as the news page reads them.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HtmlAgilityPack;

namespace Majestic12
{
    public enum HTMLchunkType { Text, OpenTag, CloseTag }

    public class HTMLchunk
    {
        public HTMLchunkType oType;
        public string sTag = "";
        public string oHTML = "";
        public int iParams;
        public string[] sParams = new string[0];
        public string[] sValues = new string[0];
    }

    public class HTMLparser
    {
        /// <summary>
        /// Only bDecodeEntities is read; the other three flags, and SetChunkHashMode, change
        /// nothing here.
        /// </summary>
        public bool bKeepRawHTML;
        public bool bDecodeEntities;
        public bool bDecodeMiniEntities;
        public bool bCompressWhiteSpaceBeforeTag;

        private byte[] _html;
        private Encoding _encoding = Encoding.UTF8;
        private Queue<HTMLchunk> _chunks;

        public void Init(byte[] html) { _html = html; _chunks = null; }
        public void SetEncoding(Encoding encoding) { _encoding = encoding; }
        public void SetChunkHashMode(bool hashMode) { }

        public HTMLchunk ParseNext()
        {
            if (_chunks == null)
            {
                _chunks = new Queue<HTMLchunk>();
                var doc = new HtmlDocument();
                doc.LoadHtml(_encoding.GetString(_html ?? new byte[0]));
                Walk(doc.DocumentNode);
            }
            return _chunks.Count > 0 ? _chunks.Dequeue() : null;
        }

        private string Decode(string s) { return bDecodeEntities ? HtmlEntity.DeEntitize(s) : s; }

        private void Walk(HtmlNode parent)
        {
            foreach (var node in parent.ChildNodes)
            {
                if (node.NodeType == HtmlNodeType.Text)
                    _chunks.Enqueue(new HTMLchunk { oType = HTMLchunkType.Text, oHTML = Decode(node.InnerHtml) });
                // Comment nodes give no chunk; only text, open-tag and close-tag chunks come out.
                if (node.NodeType != HtmlNodeType.Element) continue;
                var attributes = node.Attributes.ToArray();
                _chunks.Enqueue(new HTMLchunk
                {
                    oType = HTMLchunkType.OpenTag,
                    sTag = node.Name,
                    iParams = attributes.Length,
                    sParams = attributes.Select(a => a.Name).ToArray(),
                    sValues = attributes.Select(a => Decode(a.Value)).ToArray(),
                });
                Walk(node);
                if (!HtmlNode.IsEmptyElement(node.Name))
                    _chunks.Enqueue(new HTMLchunk { oType = HTMLchunkType.CloseTag, sTag = node.Name });
            }
        }
    }
}
