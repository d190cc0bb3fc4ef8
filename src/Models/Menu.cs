/*
 * Holds the shapes for the article menu. The response wraps a list of articles, each with a date,
 * title, teaser text and image, and an array of category IDs. ArticleCategory pairs an Id with a
 * Name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

using Xamarin.Forms;

namespace FendaRex.Solmeza.Models
{
    public class MenuArticlePageResponse
    {
        public List<MenuArticles> menuArticles { get; set; }
    }

    public class MenuArticles
    {
        public string id { get; set; }
        public string messagePageId { get; set; }
        /// <summary>
        /// articleDate is a non-nullable DateTime, so a missing key leaves it at DateTime.MinValue.
        /// </summary>
        public DateTime articleDate { get; set; }
        public string title { get; set; }
        public string teaserText { get; set; }
        public string teaserImage { get; set; }
        public ImageSource source { get; set; }
        public string[] categoryIds { get; set; }

    }

    public class ArticleCategory
    {
        public string Id { get; set; }
        public string Name { get; set; }

    }
}
