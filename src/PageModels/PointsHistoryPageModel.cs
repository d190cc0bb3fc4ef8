/*
 * Page model for points history. Its Init only passes the navigation data to the FreshMvvm base
 * and adds no state or behavior of its own.
 */
using FreshMvvm;
using Xamarin.Forms;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using FendaRex.Solmeza.Models;
using FendaRex.Solmeza.Pages;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Services;
using Entry = Microcharts.Entry;
using Microcharts;
using SkiaSharp;
using FendaRex.Solmeza.Helpers;
namespace FendaRex.Solmeza.PageModels
{
    public class PointsHistoryPageModel : FreshBasePageModel
    {
        public override void Init(object initData)
        {
            base.Init(initData);



        }
    }
}
