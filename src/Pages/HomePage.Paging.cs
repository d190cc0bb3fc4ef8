/*
 * Handles the home page's tap, chart and paging events and holds several bindable properties. Each
 * paging handler takes a fixed-size slice of a list held on Global, copies it into the page's
 * display model, and moves the page counter. It then sets the visibility of the previous and next
 * labels, which it finds through the sender's parent Grid. Chart handlers copy a Chart from a
 * ChartView's binding context into the view. The start, take-count and page-number fields are
 * declared in HomePage.xaml.cs and shared by both halves of the class.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FendaRex.Solmeza.Models;

namespace FendaRex.Solmeza.Pages
{
    public partial class HomePage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// A sender that is not a View is skipped by the as cast and the null check, and any
        /// exception thrown inside is caught and ignored.
        /// </summary>
        void MyAwardsListComponentTapped(object sender, EventArgs e)
        {
            try
            {
                View v = sender as View;

                if (v != null)
                {
                    var DmodelItem = v.BindingContext as MyAwardsListDisplayModel;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same pattern as the awards tap handler but for ClaimFormDisplayModel, and without a try
        /// block, so exceptions here reach the caller.
        /// </summary>
        void ClaimFormsComponentTapped(object sender, EventArgs e)
        {
            View v = sender as View;

            if (v != null)
            {
                var DmodelItem = v.BindingContext as ClaimFormDisplayModel;
            }
        }

        #region Microcharts Binding Context Changed
        /// <summary>
        /// Runs whenever the ChartView's binding context changes. The chart is copied only when the
        /// new context is a MyPerformancePieChartDisplayModel; otherwise the view keeps its current
        /// Chart.
        /// </summary>
        void ChartView_BindingContextChanged(object sender, EventArgs e)
        {
            var cv = sender as Microcharts.Forms.ChartView;
            if(cv != null)
            {
                var cm = cv.BindingContext as MyPerformancePieChartDisplayModel;
                if (cm != null)
                {
                    cv.Chart = cm.Chart;
                }
            }

        }
        /// <summary>
        /// Same as the pie-chart handler, but accepts a GoalQuestDisplayModel context.
        /// </summary>
        void ChartView_BindingContextChanged_1(object sender, EventArgs e)
        {
            var cv = sender as Microcharts.Forms.ChartView;
            if (cv != null)
            {
                var cm = cv.BindingContext as GoalQuestDisplayModel;
                if (cm != null)
                {
                    cv.Chart = cm.Chart;

                }
            }
        }
        /// <summary>
        /// Same pattern for a MyPerformanceInfographicDisplayModel context.
        /// </summary>
        void ChartView_BindingContextChanged_2(object sender, EventArgs e)
        {
            var cv = sender as Microcharts.Forms.ChartView;
            if (cv != null)
            {
                var cm = cv.BindingContext as MyPerformanceInfographicDisplayModel;
                if (cm != null)
                {
                    cv.Chart = cm.Chart;
                }
            }
        }

        #endregion Microcharts Binding Context Changed

        void MessageArticle_Tapped(object sender, EventArgs e)
        {
            
            // The sender is cast directly to View, so this handler must only be attached to views.
            // The article's page id and article id are passed to the MessagePage constructor.
            var messageArticle = ((View)sender).BindingContext as MessageArticle;
            if (messageArticle != null)
            {
                var messagePageId = messageArticle.MessagePageId;
                var articleId = messageArticle.ArticleId;
                Navigation.PushAsync(new MessagePage(messagePageId, articleId));
            }
        }

        #region Pagination Methods

        /// <summary>
        /// Moves the league list back one page. Start is decremented first and checked afterwards.
        /// From start 5 with 5 per page, start becomes 0 and items 0 to 4 are shown. From start 0
        /// it becomes -5, is reset to 0, and the method returns with the list, page number and
        /// labels unchanged.
        /// </summary>
        void LeaguePrevious_Clicked(object sender, EventArgs e)
        {
            LeagueStart -= LeagueRecordsPerPage;
            // LeagueEnd is used as the Take count, not as an end index, so it is always reset to
            // the page size.
            LeagueEnd = LeagueRecordsPerPage;
            if (LeagueStart < 0)
            {
                LeagueStart = 0;
                LeagueEnd = LeagueRecordsPerPage;
                return;
            }
            // The slice is copied into a new collection before Items is cleared, so the Skip/Take
            // query runs against Global.leagueDisplayModel only once. Adding item by item keeps
            // the same Items instance rather than replacing it.
            var temp = new ObservableCollection<LeagueItem>(Global.leagueDisplayModel.Skip(LeagueStart).Take(LeagueEnd));
            LeagueModel.Data.Items.Clear();
            foreach (var item in temp)
            {
                LeagueModel.Data.Items.Add(item);
            }
            // The page number changes only after the new items are in place. IsLeagueVisibleStatus
            // runs before the visibility flags below are read.
            LeagueCurrentPageNumber--;
            IsLeagueVisibleStatus();

            // Relies on the parent Grid holding the previous label at child index 1 and the next
            // label at index 2. A different child order would toggle the wrong control or throw.
            var left = sender as Label;

            ((left.Parent as Grid).Children[2] as Label).IsVisible = LeagueModel.IsLeagueNextVisible;
            left.IsVisible = LeagueModel.IsLeaguePreviousVisible;

        }
        void LeagueNext_Clicked(object sender, EventArgs e)
        {
            // Stops paging past the last page. With a total of 3 pages and current page 3, the
            // click is ignored. With the default total of 0, every Next click is ignored, since 0
            // <= 1.
            if (LeagueTotalPageNumber <= LeagueCurrentPageNumber)
            {
                return;
            }
            // From start 10 with 5 per page, the next slice is Skip(15).Take(5). A short last page
            // simply yields fewer items.
            LeagueStart += LeagueRecordsPerPage;
            LeagueEnd = LeagueRecordsPerPage;
            var temp = new ObservableCollection<LeagueItem>(Global.leagueDisplayModel.Skip(LeagueStart).Take(LeagueEnd));
            LeagueModel.Data.Items.Clear();
            foreach (var item in temp)
            {
                LeagueModel.Data.Items.Add(item);
            }
            LeagueCurrentPageNumber++;
            IsLeagueVisibleStatus();

            // The sender is the next label, and its sibling at index 1 of the same Grid is the
            // previous label.
            var right = sender as Label;
            var left = (right.Parent as Grid).Children[1] as Label;

            right.IsVisible = LeagueModel.IsLeagueNextVisible;
            left.IsVisible = LeagueModel.IsLeaguePreviousVisible;
        }

        /// <summary>
        /// Claim-form paging follows the league logic step for step, over
        /// Global.claimFormsDisplayModel and ClaimModel.Data.Items.
        /// </summary>
        void ClaimFormsPrevious_Clicked(object sender, EventArgs e)
        {
            ClaimFormsStart -= ClaimFormsRecordsPerPage;
            ClaimFormsEnd = ClaimFormsRecordsPerPage;
            if (ClaimFormsStart < 0)
            {
                ClaimFormsStart = 0;
                ClaimFormsEnd = ClaimFormsRecordsPerPage;
                return;
            }
            var temp = new ObservableCollection<Sale>(Global.claimFormsDisplayModel.Skip(ClaimFormsStart).Take(ClaimFormsEnd));
            ClaimModel.Data.Items.Clear();
            foreach (var item in temp)
            {
                ClaimModel.Data.Items.Add(item);
            }
            ClaimFormsCurrentPageNumber--;
            IsClaimFormsVisibleStatus();

            var left = sender as Label;

            ((left.Parent as Grid).Children[2] as Label).IsVisible = ClaimModel.IsClaimFormsNextVisible;
            left.IsVisible = ClaimModel.IsClaimFormsPreviousVisible;

        }
        void ClaimFormsNext_Clicked(object sender, EventArgs e)
        {
            // Same last-page guard as the league Next handler, using the claim-form counters.
            if (ClaimFormsTotalPageNumber <= ClaimFormsCurrentPageNumber)
            {
                return;
            }
            ClaimFormsStart += ClaimFormsRecordsPerPage;
            ClaimFormsEnd = ClaimFormsRecordsPerPage;
            var temp = new ObservableCollection<Sale>(Global.claimFormsDisplayModel.Skip(ClaimFormsStart).Take(ClaimFormsEnd));
            ClaimModel.Data.Items.Clear();
            foreach (var item in temp)
            {
                ClaimModel.Data.Items.Add(item);
            }
            ClaimFormsCurrentPageNumber++;
            IsClaimFormsVisibleStatus();

            var right = sender as Label;
            var left = (right.Parent as Grid).Children[1] as Label;

            right.IsVisible = ClaimModel.IsClaimFormsNextVisible;
            left.IsVisible = ClaimModel.IsClaimFormsPreviousVisible;
        }

        /// <summary>
        /// Awards paging follows the league logic, but writes into MyAwardsModel.ListData.Items.
        /// </summary>
        void MyAwardsPrevious_Clicked(object sender, EventArgs e)
        {
            MyAwardsStart -= MyAwardsRecordsPerPage;
            MyAwardsEnd = MyAwardsRecordsPerPage;
            if (MyAwardsStart < 0)
            {
                MyAwardsStart = 0;
                MyAwardsEnd = MyAwardsRecordsPerPage;
                return;
            }
            var temp = new ObservableCollection<MyAwardsSale>(Global.myAwardsDisplayModel.Skip(MyAwardsStart).Take(MyAwardsEnd));
            MyAwardsModel.ListData.Items.Clear();
            foreach (var item in temp)
            {
                MyAwardsModel.ListData.Items.Add(item);
            }
            MyAwardsCurrentPageNumber--;
            IsMyAwardsVisibleStatus();

            var left = sender as Label;

            ((left.Parent as Grid).Children[2] as Label).IsVisible = MyAwardsModel.IsMyAwardsNextVisible;
            left.IsVisible = MyAwardsModel.IsMyAwardsPreviousVisible;

        }
        void MyAwardsNext_Clicked(object sender, EventArgs e)
        {
            // Same last-page guard, using the awards counters.
            if (MyAwardsTotalPageNumber <= MyAwardsCurrentPageNumber)
            {
                return;
            }
            MyAwardsStart += MyAwardsRecordsPerPage;
            MyAwardsEnd = MyAwardsRecordsPerPage;
            var temp = new ObservableCollection<MyAwardsSale>(Global.myAwardsDisplayModel.Skip(MyAwardsStart).Take(MyAwardsEnd));
            MyAwardsModel.ListData.Items.Clear();
            foreach (var item in temp)
            {
                MyAwardsModel.ListData.Items.Add(item);
            }
            MyAwardsCurrentPageNumber++;
            IsMyAwardsVisibleStatus();

            var right = sender as Label;
            var left = (right.Parent as Grid).Children[1] as Label;

            right.IsVisible = MyAwardsModel.IsMyAwardsNextVisible;
            left.IsVisible = MyAwardsModel.IsMyAwardsPreviousVisible;
        }

        #endregion Pagination Methods

        /// <summary>
        /// Private auto-property used as the backing store for Pointsavlbl.
        /// </summary>
        private string _pointsAvlbl { set; get; }
        public string Pointsavlbl
        {
            set
            {
                _pointsAvlbl = value;
                // The property name is passed as a literal, so renaming the property means
                // updating this string too. PropertyChanged is raised on every set, even when the
                // value is unchanged.
                RaisePropertyChanged("Pointsavlbl");
            }
            get
            {
                return _pointsAvlbl;
            }
        }

        /// <summary>
        /// Backed by the _isDataNotReady field declared with the other page fields.
        /// </summary>
        public bool IsDataNotReady
        {
            get
            {
                return _isDataNotReady;
            }
            set
            {
                _isDataNotReady = value;
                RaisePropertyChanged("IsDataNotReady");
            }
        }

        public bool IsWebViewVisible
        {
            get
            {
                return _isWebViewVisible;
            }
            set
            {
                _isWebViewVisible = value;
                RaisePropertyChanged("IsWebViewVisible");
            }
        }



        /// <summary>
        /// The three Show...Points properties share one pattern: store the value in a private
        /// auto-property, then raise PropertyChanged with the literal property name.
        /// </summary>
        private bool _showAvailablePoints { set; get; }
        public bool ShowAvailablePoints
        {
            set
            {
                _showAvailablePoints = value;
                RaisePropertyChanged("ShowAvailablePoints");
            }
            get
            {
                return _showAvailablePoints;
            }
        }
        private bool _showEarnedPoints { set; get; }
        public bool ShowEarnedPoints
        {
            set
            {
                _showEarnedPoints = value;
                RaisePropertyChanged("ShowEarnedPoints");
            }
            get
            {
                return _showEarnedPoints;
            }
        }
        private bool _showRedeemedPoints { set; get; }
        public bool ShowRedeemedPoints
        {
            set
            {
                _showRedeemedPoints = value;
                RaisePropertyChanged("ShowRedeemedPoints");
            }
            get
            {
                return _showRedeemedPoints;
            }
        }

    }
}
