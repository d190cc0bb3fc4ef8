/*
 * Displays a web report inside the page's web view with the user's sign-in data already placed in
 * the browser. Before each navigation that stays on the report's scheme and host, the Navigating
 * handler writes the bearer token into a shared static cookie jar and into the page's local
 * storage and cookie. After the first completed load, the Navigated handler sets the source again
 * once so the page reloads with that storage in place, then shows the view and strips page chrome.
 */
using System;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FendaRex.Solmeza.Constants;
using FendaRex.Solmeza.DataLayer;
using Plugin.Multilingual;

namespace FendaRex.Solmeza.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]		
	public partial class PowerBIReportPage: ContentPage
	{		
		private string PageName = string.Empty;

		/// <summary>
		/// Stays at most one, so the Navigated handler reloads the report a single time and cannot
		/// keep reloading.
		/// </summary>
		private int loadCount;
		/// <summary>
		/// Null until the first Navigated event; the Navigating check treats null as still being on
		/// the report origin.
		/// </summary>
		private string loadedUrl;
		public PowerBIReportPage (string pageName)
		{
			InitializeComponent();
			try
            {
				this.Title = pageName;
				reportContainer.IsVisible= false;
				reportContainer.Source =AppConstants.Urls.PowerBiReportURL;				
				reportContainer.Navigated += reportContainer_Navigated;
			    reportContainer.Navigating += reportContainer_Navigating;
			}
			catch (Exception) { }
		}

		public static CookieContainer CookieJar = new CookieContainer();
		private async void reportContainer_Navigating(object sender, WebNavigatingEventArgs e)
		{
			// Both the target URL and the page currently loaded must match the report's scheme and
			// host before any token is written.
			if (IsSameOrigin(e.Url, AppConstants.Urls.PowerBiReportURL)
				&& (loadedUrl == null || IsSameOrigin(loadedUrl, AppConstants.Urls.PowerBiReportURL)))
			{
				var setToken = new { access_token = Data.userBearerToken.ToString(), token_type = "bearer", expires_in = 599, refresh_token = Data.bearerToken.RefreshToken.ToString(), expires = Data.bearerToken.ExpiresUtc.AddDays(1), userName = Data.Username };
				var cookie = new Cookie("access_token", setToken.access_token);
				CookieJar.Add(new Uri(AppConstants.Urls.PowerBiReportURL), cookie);
				string result = Newtonsoft.Json.JsonConvert.SerializeObject(setToken);
				var script = "localStorage.setItem('ngStorage-token',JSON.stringify(" + result + "));document.cookie = 'access_token = " + setToken.access_token + "';localStorage.setItem('ngStorage-culture',JSON.stringify('"+ CrossMultilingual.Current.CurrentCultureInfo.Name + "'));";			
				await reportContainer.EvaluateJavaScriptAsync(script);
			}
			// Hidden on every navigation; only the Navigated handler makes it visible again.
			reportContainer.IsVisible = false;
		}

		private static bool IsSameOrigin(string url, string baseUrl)
		{
			return Uri.TryCreate(url, UriKind.Absolute, out var target)
				&& Uri.TryCreate(baseUrl, UriKind.Absolute, out var origin)
				&& Uri.Compare(target, origin, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
		}

		private async void reportContainer_Navigated(object sender, WebNavigatedEventArgs e)
		{
			try
			{
				loadedUrl = e.Url;
				// On the first load, loadCount goes from 0 to 1 and the source is set again; every
				// later load skips this.
				if (loadCount < 1)
				{
					loadCount++;
					reportContainer.Source = AppConstants.Urls.PowerBiReportURL;
				}

				reportContainer.IsVisible = true;
				await reportContainer.EvaluateJavaScriptAsync("$('.marg-foot').remove();$('.navbar').remove();$('.navbar-header').remove();$('#theme-setting').remove();");				
			}
			catch (Exception) { }
		}

		protected override async void OnAppearing()
		{
             base.OnAppearing();
			
		}

		// The back button navigates to the Home Page
		protected  override bool OnBackButtonPressed()
		{
			LeftDrawerPage.Current.LaunchHomePage();
			// Returning true stops the default back navigation after the home page is launched.
			return true;
		}

		protected override async void OnDisappearing()
		{
             base.OnDisappearing();
		}
    }
}
