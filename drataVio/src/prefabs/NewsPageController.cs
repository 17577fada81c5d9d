/*
 * News window that, each time it is enabled, loads the last group war result, the hall-of-fame
 * players and the latest news item, and marks news read when any is unread. The news message is
 * HTML, converted chunk by chunk into Unity rich text: strong, em and styled spans become b, i,
 * color and size markup, list items get bullet or number prefixes, and each img closes the pending
 * text so images become separate children between text blocks. Parser state is kept in fields
 * across chunks, and a news item with the same timestamp as the last rendered one is not rebuilt.
 */
using System;
using System.Text.RegularExpressions;
using Majestic12;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using prefabs.rankings;
using prefabs.group;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    /**
     * Displays HTML news dump (not a true HTML renderer)
     */
    public class NewsPageController : FullscreenWindow
    {
        /// <summary>
        /// One-shot flag: IsFeedback returns true once after ShowAsFeedback and then resets it.
        /// </summary>
        private bool _isFeedback;

        public Text gwDate;
        public Text gwStory;

        public GameObject newsDummy;
        public GameObject newsContainer;
            
        public Text newsHeader;
        public Text newsDate;
        public GameObject newsContent;
            
        public NewsHofEntry[] hofEntries;
        public GameObject noWantedPlayers;

        /// <summary>
        /// Span depth at which a color or size tag was opened, or -1 when none is open; closing the
        /// span at that depth emits the matching closing tag.
        /// </summary>
        private int _parsingColored = -1;
        private int _parsingSized = -1;
        /// <summary>
        /// -1 outside a list, 0 right after ol or ul opens, then the 1-based index of the current
        /// li.
        /// </summary>
        private int _parsingListEntry = -1;
        private bool _parsedListIsNumbered = false;
        /// <summary>
        /// Makes sure only the first text chunk of a list entry receives the prefix.
        /// </summary>
        private bool _listEntryPrefixed = false;

        private int _spanCount = 0;

        /// <summary>
        /// href of the enclosing link, passed to images created inside it; empty outside links.
        /// </summary>
        private string _linkUrl = string.Empty;

        public Text textPrefab;
        public NewsImage imagePrefab;

        public void ShowAsFeedback()
        {
            _isFeedback = true;
        }

        public override bool IsFeedback()
        {
            if (_isFeedback) {
                _isFeedback = false;
                return true;
            }
            return false;
        }

        void OnEnable()
        {
            // The placeholder stays until SetNews receives a non-empty news item.
            newsDummy.SetActive(true);
            newsContainer.SetActive(false);

            new GetNewsData().Run(result =>
            {
                SetGroupWarStory(result.groupWar);
                SetHofData(result.hofUsers);
                SetNews(result.news);
            });

            if (Models.user.numUnreadNews > 0) {
                new MarkNewsRead().Run();
            }
        }

        private void SetGroupWarStory(GetNewsData.GroupWarStripped groupWarInfo)
        {
            // "d" is the current culture's short date pattern.
            gwDate.text = groupWarInfo.dtEnd.ToLocalTime().ToString("d");
            gwStory.text = Models.i18n.Get("news.groupwar.story", new object[] {
                "group1", (groupWarInfo.winner + " MC").Bold(),
                "group2", (groupWarInfo.loser + " MC").Bold(),
                "winner", (groupWarInfo.winner + " MC").Bold(),
                "duration", Utilities.FormatTime(groupWarInfo.duration)
            });
        }

        private void SetHofData(UserProfile[] users) {
            // Example: with 2 users and 5 entries, entries 0 and 1 are filled and 2 to 4 hidden;
            // the empty notice shows only for zero users.
            noWantedPlayers.SetActive(users.Length == 0);
            int i;
            for (i = 0; i < Math.Min(users.Length, hofEntries.Length); i++) {
                hofEntries[i].SetData(users[i]);
            }
            for (; i < hofEntries.Length; i++) {
                hofEntries[i].Hide();
            }
        }

        private void SetNews(GetNewsData.News news)
        {
            if (news.IsEmpty()) return;

            newsDummy.SetActive(false);
            newsContainer.SetActive(true);

            // The same item, judged by timestamp, is not parsed twice, so content built earlier is
            // kept across re-enables.
            if (_lastParse != null && _lastParse.Value == news.dt) {
                return;
            }

            UpdateData(news);
        }

        public void OnYourBikeClick()
        {
            Fullscreen.Show<profile.BikeBuilderPageController>();
        }

        public void OnGroupWarClick()
        {
            // Registration opens only for a player in a group that has no group war; otherwise the
            // click does nothing.
            if (Models.user.hasGroup && Models.group.groupWar == null) {
                Hide();
                Window.Show<GroupWarRegistrationPage>();
            }
        }

        public void OnHofClick()
        {
            Hide();
            Fullscreen.Show<RankingPageController>(p => p.Show(drataVio.models.types.Ranking.Hof));
        }

        public void OnSocialLinkClick(string externalSiteName)
        {
            App.OpenExternalSite(externalSiteName);
        }

        private DateTime? _lastParse = null;

        private void UpdateData(GetNewsData.News news)
        {
            // Old paragraphs and images are destroyed before the rebuild.
            Clear();
            newsHeader.text = news.title;
            newsDate.text = news.dt.Value.ToLocalTime().ToString("d");
            // A parse error is logged and leaves the content built so far; _lastParse is still
            // set, so the same item is not parsed again.
            try
            {
                CreateNews(news.message);

            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            _lastParse = news.dt;
        }
        
        private void CreateNews(string html)
        {
            HTMLparser p = new HTMLparser();
            p.Init(System.Text.Encoding.UTF8.GetBytes(html));
            p.SetEncoding(System.Text.Encoding.UTF8);
    
            // Parse reads chunk.oHTML for text and relies on bCompressWhiteSpaceBeforeTag to drop
            // whitespace-only chunks.
            p.SetChunkHashMode(false);
            p.bKeepRawHTML = true;
            p.bDecodeEntities = true;
            p.bDecodeMiniEntities = true;
            p.bCompressWhiteSpaceBeforeTag = true;

            var accumulatedText = string.Empty;
            HTMLchunk chunk;
            while ((chunk = p.ParseNext()) != null)
            {
                // Pending text is flushed before the image so paragraphs and images keep their
                // order in newsContent.
                if (chunk.sTag == "img") {
                    if (accumulatedText != string.Empty) {
                        CreateText(accumulatedText);
                        accumulatedText = string.Empty;
                    }
                    CreateImageFromChunk(chunk);
                    continue;
                }

                // Every other chunk appends its rich-text output; img chunks never reach Parse.
                accumulatedText += Parse(p, chunk);
            }

            if (accumulatedText != string.Empty) {
                CreateText(accumulatedText);
            }
        }

        private void Clear() 
        {
            // Unity's Destroy takes effect at the end of the frame, so old children are still
            // present during this call.
            foreach (Transform child in newsContent.transform)
            {
                Destroy(child.gameObject);
            }
        }
        
        private void CreateText(string text)
        {
            // Leading newlines collapse to exactly one and one is added if none exist, e.g. "Hi"
            // becomes "\nHi"; runs of three or more newlines become two.
            text = Regex.Replace(text, "^([\n]*)", "\n");
            text = Regex.Replace(text, "([\n]{3,})", "\n\n");
            
            var paragraph = newsContent.AddInstance(textPrefab);
            paragraph.text = text;
        }

        private void CreateImage(string imageUrl, float width = -1f, float height = -1f)
        {
            newsContent.AddInstance(imagePrefab).SetImage(imageUrl, width, height, _linkUrl);
        }

        private void CreateImageFromChunk(HTMLchunk chunk) 
        {
            var attributes = GetAttributes(chunk);

            // StringDictionary returns null for a missing key, so a missing src throws here too;
            // UpdateData catches it.
            if (string.IsNullOrEmpty(attributes["src"])) {
                throw new ArgumentException("img src must not be empty");
            }

            var imageUrl = attributes["src"];
            // Missing width or height is passed on as -1; a non-numeric value throws and stops the
            // parse.
            var width = attributes.ContainsKey("width") ? int.Parse(attributes["width"]) : -1;
            var height = attributes.ContainsKey("height") ? int.Parse(attributes["height"]) : -1; 

            CreateImage(imageUrl, width, height);
        }

        /// <summary>
        /// Maps CSS font-size keywords to rich-text sizes; any other value, such as a pixel size,
        /// throws in Parse when looked up.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, int> FONT_SIZES = new System.Collections.Generic.Dictionary<string, int> {
            {"xx-small",   15},
            {"x-small",   20},
            {"small",   25},
            {"medium",  30},
            {"large",     35},
            {"x-large",   40},
            {"xx-large", 45},
        };

        /// <summary>
        /// Turns one chunk into rich text and updates list, span and link fields as side effects;
        /// tags that only change state return an empty string.
        /// </summary>
        private string Parse(HTMLparser parser, HTMLchunk chunk)
        {
            var result = "";
            var tag = chunk.sTag;

            switch (chunk.oType)
            {
                case HTMLchunkType.OpenTag:
                    if (tag == "br") {
                        result += "\n";
                    }
                    else if (tag == "a") 
                    {
                        var attributes = GetAttributes(chunk);
                        if (attributes.ContainsKey("href")) {
                            // The link stays set until the closing a tag, so images in between
                            // receive this href; text gets no link markup.
                            _linkUrl = attributes["href"];
                        }
                    }
                    else if (tag == "strong") {
                        result += "<b>";
                    }
                    else if (tag == "em") {
                        result += "<i>";
                    }
                    else if (tag == "ol" || tag == "ul") {
                        // The entry counter restarts per list; a nested list overwrites the outer
                        // list's counter and numbering mode.
                        _parsingListEntry = 0;
                        _parsedListIsNumbered = tag == "ol";
                    }
                    else if (tag == "li") {
                        _parsingListEntry++;
                        _listEntryPrefixed = false;
                    }
                    else if (tag == "span") {
                        // Spans without a style are counted too, so each closing tag is compared
                        // against the right depth.
                        _spanCount++;

                        var attributes = GetAttributes(chunk);
                        if (attributes.ContainsKey("style")) {
                            if (attributes["style"].Contains("color")) {
                                // The pattern needs "color: " with one space and a trailing
                                // semicolon, e.g. "color: #ff0000;" yields "#ff0000".
                                var color = Regex.Match(attributes["style"], "color: ([^;]*);").Result("$1");
                                result += "<color=" + color + ">";
                                _parsingColored = _spanCount;
                            }

                            if (attributes["style"].Contains("font-size")) {
                                var fontSize = Regex.Match(attributes["style"], "font-size: ([^;]*);").Result("$1");
                                result += "<size=" + FONT_SIZES[fontSize] + ">";
                                _parsingSized = _spanCount;
                            }
                        }
                    }

                    break;

                case HTMLchunkType.CloseTag:
                    if (tag == "p") {
                        result += "\n";
                    }
                    else if (tag == "a") {
                        _linkUrl = string.Empty;
                    }
                    else if (tag == "strong") {
                        result += "</b>";
                    }
                    else if (tag == "em") {
                        result += "</i>";
                    }
                    else if (tag == "ul" || tag == "ol") {
                        _parsingListEntry = -1;
                    }
                    else if (tag == "li") {
                        result += "\n";
                    }
                    else if (tag == "span") {
                        // Size closes before color, the reverse of opening color and then size, so
                        // the rich-text tags nest correctly.
                        if (_parsingSized == _spanCount) {
                            result += "</size>";
                            _parsingSized = -1;
                        }

                        if (_parsingColored == _spanCount) {
                            result += "</color>";
                            _parsingColored = -1;
                        }
                        _spanCount--;
                    }
                    
                    break;

                case HTMLchunkType.Text:
                    // With compression enabled, whitespace-only text chunks are skipped.
                    if (!parser.bCompressWhiteSpaceBeforeTag || chunk.oHTML.Trim().Length != 0) {
                        if (_parsingListEntry > 0 && !_listEntryPrefixed) {
                            // Example: the third li of an ol gets "  3. ", any li of a ul gets "
                            // - ".
                            result += "  " + (_parsedListIsNumbered ? (_parsingListEntry + ". ") : "- ");
                            _listEntryPrefixed = true;
                        }
                        result += chunk.oHTML;
                    }
                    break;

                default:
                    break;
            }
           
            return result;
        }

        private static System.Collections.Specialized.StringDictionary GetAttributes(HTMLchunk chunk) 
        {
            var result = new System.Collections.Specialized.StringDictionary();

            if (chunk.iParams == 0) return result;

            for (int i = 0; i < chunk.iParams; i++) {
                // StringDictionary stores keys in lower case, and Add throws if an attribute name
                // appears twice.
                result.Add(chunk.sParams[i], chunk.sValues[i]);
            }
            return result;
        }
    }
}
