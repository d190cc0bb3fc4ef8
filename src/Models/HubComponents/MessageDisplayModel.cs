/*
 * Models the message hub component: a display type, categories and a collection of articles, each
 * with a teaser image, title and text. SetTitleAndTextVisibilityForArticles reads the display type
 * and sets every article's title and teaser-text flags to match. It must therefore run after both
 * DisplayType and Articles are filled.
 */
using System;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using FendaRex.Solmeza.Constants;

namespace FendaRex.Solmeza.Models
{  
    public partial class MessagePageDisplayModel : HubComponentDisplayModel
    {
        public MessageDisplayModelData Data { get; set; }
        public long GroupId { get; set; }
    }

    public class MessageDisplayModelData
    {
        public string Id { get; set; }

        public string DisplayType { get; set; }

        public ObservableCollection<MessageArticle> Articles { get; set; }

        public ObservableCollection<ArticleCategory> Categories { get; set; }

        public void SetTitleAndTextVisibilityForArticles()
        {
            // Without a display type or articles there is nothing to set, and articles keep their
            // current flags.
            if (string.IsNullOrWhiteSpace(DisplayType) || Articles == null)
            {
                return;
            }

            // A display type that matches none of the three constants keeps both true, so title
            // and text both show.
            bool showTitle = true;
            bool showText = true;

            // string.Equals here is an ordinal, case-sensitive comparison, so a value that differs
            // only in case falls through to the default.
            if (DisplayType.Equals(AppConstants.MessageDisplayType.TeaserImage))
            {
                showTitle = false;
                showText = false;
            }
            else if (DisplayType.Equals(AppConstants.MessageDisplayType.TeaserImageAndTitle))
            {
                showTitle = true;
                showText = false;
            }
            else if (DisplayType.Equals(AppConstants.MessageDisplayType.TeaserImageAndTitleAndTeaserCopy))
            {
                showTitle = true;
                showText = true;
            }

            // For example, TeaserImageAndTitle gives each article ShowTitle true and
            // ShowTeaserText false.
            foreach (MessageArticle article in Articles)
            {
                article.ShowTitle = showTitle;
                article.ShowTeaserText = showText;
            }
        }
    }

    public class MessageArticle
    {
        public string ArticleId { get; set; }
        public string MessagePageId { get; set; }

        /// <summary>
        /// The date is kept as text.
        /// </summary>
        public string ArticleDate { get; set; }

        public string Title { get; set; }

        public string TeaserText { get; set; }

        public string TeaserImage { get; set; }

        public bool ShowTitle { get; set; }
        public bool ShowTeaserText { get; set; }
    }
}
