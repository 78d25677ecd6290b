/*
 * Shows a list of purchasable cards for the current user and lets the user buy one or view its
 * image. The page fetches all cards through FirebaseHelper and picks the Arabic or English name
 * and description. It moves the display text to VchDspD when VchPntDis is zero or below, keeps
 * cards whose CntCde matches the user's country code or contains "XX", and binds them sorted by
 * VchOrd to ListVch. The location button reads the device position, stores the reverse-geocoded
 * country on App.CurUsr and in Firebase, then rebuilds the list. Card buttons load one card into
 * App.CurVch before navigating to GamVchBuy or opening a popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CalbeVik.ViewModel;
using Xamarin.Essentials;
using CalbeVik.Helpers;
using CalbeVik.Models;
using Rg.Plugins.Popup.Services;

namespace CalbeVik.Pages
{
    [System.ComponentModel.DesignTimeVisible(true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamVchLst : ContentPage
    {
        private readonly LoginPageViewModel _viewModel;
        /// <summary>
        /// Set only by GetLoc and cleared at the start of each request, so it never keeps a
        /// position from an earlier attempt.
        /// </summary>
        Location CurLoc;

        public GamVchLst ()
		{
			InitializeComponent ();
            _viewModel = new LoginPageViewModel { VisualElement = this };
            // App.CurUsr and its CntCde must already be set when the page is built. The location
            // panel is shown only for "XX", the same code the card filter accepts for every user.
            if (App.CurUsr.CntCde.ToUpper() == "XX")
            {
                StkLoc.IsVisible = true;
            }
            if (App.Lang == Language.AR)
            {
                BtnLoc.Text = "أضغط هنا للسماح بالحصول على موقعك للحصول على أفضل قائمة للكروت";
            }
            else
            {
                BtnLoc.Text = "Click here to allow the application getting your location for best Cards List.";
            }
        }

        /// <summary>
        /// Swaps the detail page for GamesPage instead of popping the stack. Returning true stops
        /// the default back navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage())
            {
                BarBackgroundColor = App.barclor,
            };
            return true;
        }

        protected override async void OnAppearing()
        {
            FirebaseHelper _firebaseHelper = new FirebaseHelper();

            base.OnAppearing();

            List<CusVch> VchLstFlt = new List<CusVch>();
            // Every visit fetches the list again, so any change to the user's country code takes
            // effect on the next appearance.
            List<CusVch> VchLstTmp = await _firebaseHelper.GetAllCusVch(3, 1);
            for (var i = 0; i<VchLstTmp.Count; i++)
            {
                if (App.Lang == Language.AR)
                {
                    VchLstTmp[i].VchNam = VchLstTmp[i].VchNamA;
                    VchLstTmp[i].VchDsc = VchLstTmp[i].VchDscA;
                }
                else
                {
                    VchLstTmp[i].VchNam = VchLstTmp[i].VchNamE;
                    VchLstTmp[i].VchDsc = VchLstTmp[i].VchDscE;
                }
                // The card objects are changed in place. For example, a card with VchPntDis 0 and
                // VchDsp "50" ends with VchDspD "50" and VchDsp "".
                if (VchLstTmp[i].VchPntDis <=0)
                {
                    VchLstTmp[i].VchDspD = VchLstTmp[i].VchDsp;
                    VchLstTmp[i].VchDsp = "";
                }
                // This is a substring test, so a card coded "SAAE" matches a user coded "AE". The
                // "XX" test is case-sensitive, while the user-code test compares upper case.
                if (VchLstTmp[i].CntCde.ToUpper().Contains(App.CurUsr.CntCde.ToUpper()) || VchLstTmp[i].CntCde.Contains("XX"))
                {
                    VchLstFlt.Add(VchLstTmp[i]);
                }
            }

            // OrderBy is stable, so cards with equal VchOrd keep the order Firebase returned.
            var VchLstOrd = VchLstFlt.OrderBy(x => x.VchOrd).ToList();
            ListVch.ItemsSource = VchLstOrd;
        }

        [Obsolete]
        void ListItmTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            // Clearing the selection leaves no row highlighted and lets the same row be tapped
            // again.
            if (sender is ListView lv) lv.SelectedItem = null;
        }

        private async void GetLoc(object sender, EventArgs e)
        {
            Placemark CurUsrPlace = null;
            Location CurUsrLoc = null;
            try
            {
                var request = new GeolocationRequest(GeolocationAccuracy.Medium);
                var location = await Geolocation.GetLocationAsync(request);
                CurLoc = null;
                if (location != null)
                {
                    CurUsrLoc = location;
                    CurLoc = location;

                    try
                    {
                        // Geocoding errors are caught here, so the coordinates are still saved
                        // when no country can be found.
                        var placemarks = await Geocoding.GetPlacemarksAsync(CurLoc.Latitude, CurLoc.Longitude);
                        var placemark = placemarks?.FirstOrDefault();

                        if (placemark != null)
                        {
                            CurUsrPlace = placemark;
                        }
                    }
                    catch (FeatureNotSupportedException fnsEx)
                    {
                        // Feature not supported on device
                    }
                    catch (Exception ex)
                    {
                        // Handle exception that may have occurred in geocoding
                    }
                }

                if (CurUsrLoc != null)
                {
                    // double.ToString() uses the current culture, so the decimal separator stored
                    // can differ between devices.
                    App.CurUsr.LocT = CurUsrLoc.Latitude.ToString();
                    App.CurUsr.LocG = CurUsrLoc.Longitude.ToString();
                    if (CurUsrPlace!=null)
                    {
                        FirebaseHelper _firebaseHelper = new FirebaseHelper();

                        // The country code is replaced only when a placemark was found. Otherwise
                        // the panel stays visible so the user can try again.
                        App.CurUsr.CntCde = CurUsrPlace.CountryCode;
                        _firebaseHelper.UpdateUser(App.CurUsr.Uid, "CntCde", App.CurUsr.CntCde);

                        StkLoc.IsVisible = false;
                        // Clears the old list before the reload finishes, so cards filtered by the
                        // previous country are not shown.
                        ListVch.ItemsSource = null;
                        List<CusVch> VchLstFlt = new List<CusVch>();
                        List<CusVch> VchLstTmp = await _firebaseHelper.GetAllCusVch(3, 1);
                        // Repeats the OnAppearing steps, now filtering with the newly stored
                        // country code.
                        for (var i = 0; i < VchLstTmp.Count; i++)
                        {
                            if (App.Lang == Language.AR)
                            {
                                VchLstTmp[i].VchNam = VchLstTmp[i].VchNamA;
                                VchLstTmp[i].VchDsc = VchLstTmp[i].VchDscA;
                            }
                            else
                            {
                                VchLstTmp[i].VchNam = VchLstTmp[i].VchNamE;
                                VchLstTmp[i].VchDsc = VchLstTmp[i].VchDscE;
                            }
                            if (VchLstTmp[i].VchPntDis <= 0)
                            {
                                VchLstTmp[i].VchDspD = VchLstTmp[i].VchDsp;
                                VchLstTmp[i].VchDsp = "";
                            }
                            if (VchLstTmp[i].CntCde.ToUpper().Contains(App.CurUsr.CntCde.ToUpper()) || VchLstTmp[i].CntCde.Contains("XX"))
                            {
                                VchLstFlt.Add(VchLstTmp[i]);
                            }
                        }

                        var VchLstOrd = VchLstFlt.OrderBy(x => x.VchOrd).ToList();
                        ListVch.ItemsSource = VchLstOrd;
                    }
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Handle not supported on device exception
            }
            catch (FeatureNotEnabledException fneEx)
            {
                // Handle not enabled on device exception
            }
            catch (PermissionException pEx)
            {
                // Handle permission exception
            }
            catch (Exception ex)
            {
                // Unable to get location
            }
        }

        async void AddCart(object sender, EventArgs e)
        {
            FirebaseHelper _firebaseHelper = new FirebaseHelper();

            App.CurVch = null;
            // The button's CommandParameter must hold a numeric card id. Convert.ToInt32 throws on
            // any other text.
            int vch = Convert.ToInt32(Convert.ToString(((ImageButton)sender).CommandParameter));
            App.CurVch = null;
            // A fresh copy is fetched, so the list's earlier VchDsp rearrangement must be applied
            // to it again.
            App.CurVch = await _firebaseHelper.GetCusVch(vch, 3);

            // A null result is reported with the ConPrb message, and App.CurVch stays null.
            if (App.CurVch != null)
            {
                if (App.CurVch.VchPntDis <= 0)
                {
                    App.CurVch.VchDspD = App.CurVch.VchDsp;
                    App.CurVch.VchDsp = "";
                }
                // App.CurVch already holds the selected card when the purchase page is created.
                Page nPage = new GamVchBuy();
                nPage.Title = Resx.Lang.Strings.BuyConf;
                ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(nPage)
                {
                    BarBackgroundColor = App.barclor,
                };
            }
            else
            {
                await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
            }
        }

        async void ImgTapM(object sender, EventArgs e)
        {
            FirebaseHelper _firebaseHelper = new FirebaseHelper();

            App.CurVch = null;
            // The sender here must be a Button, unlike the ImageButton cast in AddCart. Wiring
            // this handler to another control type throws InvalidCastException.
            int vch = Convert.ToInt32(Convert.ToString(((Button)sender).CommandParameter));
            App.CurVch = null;
            App.CurVch = await _firebaseHelper.GetCusVch(vch, 3);

            if (App.CurVch != null)
            {
                // The popup gets its image and mode through the static App.PopImg and App.PopMsg,
                // so both must be set before PushAsync.
                App.PopImg = App.CurVch.VchImgPth;
                App.PopMsg = -3;
                await PopupNavigation.Instance.PushAsync(new PopupView(), true);
            }
            else
            {
                await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
            }
        }
    }
}
