/*
 * Models the My Awards hub component as a base with a group id and two variants. One is an
 * infographic with a sale count and a points total. The other is a paged list of awarded sales.
 * ShowNodataAvailable is computed from the list so the view can show an empty message. The list
 * constructor supplies an empty list, so that check starts true.
 */
using System;
using System.Collections.Generic;
using Microcharts;
using SkiaSharp;
using FendaRex.Solmeza.Constants;
using Newtonsoft.Json;

namespace FendaRex.Solmeza.Models
{
    public class MyAwardsDisplayModel : HubComponentDisplayModel
    {
        public long GroupId { get; set; }

        public MyAwardsDisplayModel()
        {
            // Both variants inherit this Invalid group id until one is set.
            GroupId = AppConstants.GroupId.Invalid;
        }

        public override string ToString()
        {
            return "MyAwards model";
        }
    }

    #region myAwards data models
    public class MyAwardsInfographicDisplayModel : MyAwardsDisplayModel
    {
        public Models.MyAwardsInfographicData InfographicData { get; set; }

        public override string ToString()
        {
            return "MyAwards Infographic model";
        }
    }

    public class MyAwardsInfographicData
    {
        public long NoOfSales { get; set; }
        public long Points { get; set; }
    }

    public class MyAwardsListDisplayModel : MyAwardsDisplayModel
    {
        public Models.MyAwardsListData ListData { get; set; }

        public bool IsMyAwardsPreviousVisible { get; set; }
        public bool IsMyAwardsNextVisible { get; set; }
        /// <summary>
        /// True when Items is null or empty. It is recomputed on each read and raises no change
        /// notice. It throws NullReferenceException if ListData itself is set to null.
        /// </summary>
        public bool ShowNodataAvailable { get { return ListData.Items == null || ListData.Items.Count == 0; } }

        public MyAwardsListDisplayModel()
        {
            // An empty list makes ShowNodataAvailable true from the start.
            ListData = new MyAwardsListData() { Items = new List<MyAwardsSale>() };
        }

        public override string ToString()
        {
            return "MyAwards List model.";
        }
    }

    public class MyAwardsListData
    {
        public IList<MyAwardsSale> Items { get; set; }
    }

    public class MyAwardsSale
    {
        public string SaleId { get; set; }
        public string Description { get; set; }
        public string Product { get; set; }
        public long Quantity { get; set; }
        public double Value { get; set; }
        public string SellingUser { get; set; }
        /// <summary>
        /// Each date is held twice: the full offset for comparison and a date-only string for
        /// display. Each is set on its own.
        /// </summary>
        public DateTimeOffset DateOfSale_DateTimeOffset { get; set; }
        public string DateOfSale_OnlyDateAsString { get; set; }
        public DateTimeOffset DateOfClaim_DateTimeOffset { get; set; }
        public string DateOfClaim_OnlyDateAsString { get; set; }
        public long Points { get; set; }

    }

    #endregion myAwards data models
}
