/*
 * Runs the login screen. The constructor shows a splash screen and a busy popup, restores saved
 * credentials, and starts GetSettings. GetSettings loads the remote app settings and uses their
 * flags to choose which login controls appear, and it may start an automatic login. LoginClicked
 * signs in through IAuth with App.EML and App.Pass, reads location and the stored user record,
 * records the login with LogTime, and then replaces the main page with MainPageM. The Facebook and
 * plain sign-up handlers first create the credentials, the account and the user record (through
 * SignUpComp), then call LoginClicked. GetSettings, LoginClicked and LogTime share the Retry
 * counter, and RetryN caps it.
 */
using System;
using System.Collections.Generic;
using CalbeVik.DependencyServices;
using CalbeVik.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IAuth = CalbeVik.DependencyServices.IAuth;
using System.Net.Sockets;
using System.Linq;

using CalbeVik.Helpers;
using System.Net.NetworkInformation;
using System.Diagnostics;
using CalbeVik.Common;
using CalbeVik.Models;
using System.Collections;
using System.Security.Cryptography;
using Plugin.FacebookClient;
using Xamarin.Essentials;

using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using CalbeVik.Pages;
using Newtonsoft.Json.Linq;
using Plugin.FacebookClient.Abstractions;

using Application = Xamarin.Forms.Application;

namespace CalbeVik
{
    [System.ComponentModel.DesignTimeVisible(true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Set in the constructor from DependencyService. The login and sign-up calls return a
        /// string, and the code treats it as a failure whenever it contains "ERROR_".
        /// </summary>
        private IAuth _auth;
        private readonly LoginPageViewModel _viewModel;
        /// <summary>
        /// Holds the location from the most recent LoginClicked. It is set to null before each
        /// lookup result is checked.
        /// </summary>
        Location CurLoc;

        /// <summary>
        /// Filled by FbkData or FbkData2 from the parsed Facebook user data. Its fields are then
        /// copied into the App.FB_* values.
        /// </summary>
        public FacebookProfile Profile { get; set; }
        /// <summary>
        /// Returns the address of the first wireless or Ethernet interface, in enumeration order.
        /// BitConverter.ToString formats it as hyphen-separated hex pairs, so the bytes 0x0A,0x1B
        /// give "0A-1B". An interface of those types with an empty address yields an empty string.
        /// When no interface matches, the result is "NoMac".
        /// </summary>
        public string GetDeviceMacAddress()
        {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    return BitConverter.ToString(nic.GetPhysicalAddress().GetAddressBytes());
                }
            }
            return "NoMac";
        }

        /// <summary>
        /// GetSettings, LoginClicked and LogTime all share this failure counter. With Retry
        /// starting at 0 and RetryN at 3, failures move it to 1 and 2 (retry each time), then to 3
        /// (give up), so a step runs at most three times.
        /// </summary>
        int Retry { get; set; }
        int RetryN { get; set; } = 3;

        /// <summary>
        /// Shared by LoginClicked, LogTime and SignUpComp for reading and writing user records.
        /// GetSettings creates its own instance.
        /// </summary>
        FirebaseHelper firebaseHelper = new FirebaseHelper();

        /// <summary>
        /// Everything that needs a network answer is deferred to GetSettings, which is not awaited.
        /// The constructor therefore returns while settings are still loading.
        /// </summary>
        public LoginPage()
        {
            InitializeComponent();

            // Only the splash stack is visible until GetSettings has finished or given up.
            StkLogo.IsVisible = false;
            StkLog.IsVisible = false;
            StkEnd.IsVisible = false;
            StkSplsh.IsVisible = true;

            LblVerNbr.Text = "Ver " + App.CurVer.ToString();

            // App.PopMsg is set before each PopupView push. -5 precedes the busy popup at the
            // start of every flow, and 0 precedes the popup pushed when a newer app version is
            // reported.
            App.PopMsg = -5;
            PopupNavigation.Instance.PushAsync(new PopupView(), true);

            App.EML = "";
            App.Pass = "";
            App.TotErnPnt = 0;

            // Restores the credentials that Settings saves after a successful login or sign-up.
            // GetSettings uses them to decide between automatic login and showing the Login
            // button.
            if (Settings.LastEmail.ToString().Length > 0) App.EML = Settings.LastEmail;
            if (Settings.LastPass.ToString().Length > 0) App.Pass = Settings.LastPass;
            if (Settings.LastLang.ToString().Length > 0) App.Lang = Convert.ToInt16(Settings.LastLang);
            // Whatever Settings held, App.Lang is 1 after this line and again after the block
            // below. The check inside that block therefore calls ChangeLanguage with en and saves
            // a non-Arabic preference whenever a language was stored.
            App.Lang = 1;

            if (Settings.LastLang.ToString().Length > 0)
            {
                App.Lang = Convert.ToInt32(Settings.LastLang);
                App.Lang = 1;
                bool IsArabic = false;
                if (App.Lang == 1)
                    CommonHelper.ChangeLanguage(GlobalEnum.LanguageShortCode.en);
                else
                {
                    CommonHelper.ChangeLanguage(GlobalEnum.LanguageShortCode.ar);
                    IsArabic = true;
                }

                DependencyService.Get<IFileHelper>().SaveUserLanguagePreference(IsArabic);
            }

            App.Lang = 1;

            // LangChg contains the same image selection, so changes to the file names must be made
            // in both places.
            if (App.Lang == Language.AR)
            {
                Btn_Login.Source = "AppLoginA.png";
                FcBkLog.Source = "FacebookLoginA.png";
                GogkLog.Source = "GoogleLoginA.png";
                AppRegister.Source = "AppRegisterA.png";
            }
            else
            {
                Btn_Login.Source = "AppLogin.png";
                FcBkLog.Source = "FacebookLogin.png";
                GogkLog.Source = "GoogleLogin.png";
                AppRegister.Source = "AppRegister.png";
            }
            _auth = DependencyService.Get<IAuth>();
            _viewModel = new LoginPageViewModel { VisualElement = this };

            NavigationPage.SetHasNavigationBar(this, false); 
            // Retry starts at 0 so that GetSettings gets its full RetryN attempts.
            Retry = 0;
            GetSettings();
        }

        /// <summary>
        /// Loads the remote settings through FirebaseHelper.GetCurAppSettings. If the reported
        /// AppVer is newer than App.CurVer, it only swaps in the version popup and leaves the
        /// splash showing. Otherwise it copies the settings into App, lays out the login controls
        /// and possibly logs in automatically. A failed load calls the method again, without
        /// awaiting it, until Retry reaches RetryN.
        /// </summary>
        private async void GetSettings()
        {
            FirebaseHelper CurSet = new FirebaseHelper();
            
            bool b = await CurSet.GetCurAppSettings();

            if (b)
            {
                if (App.CurApp.AppVer > App.CurVer)
                {
                    // The busy popup from the constructor is popped first, so only the version
                    // popup remains. StkSplsh is never hidden on this path.
                    if (PopupNavigation.Instance.PopupStack.Count > 0) await PopupNavigation.Instance.PopAsync();
                    App.PopMsg = 0;
                    await PopupNavigation.Instance.PushAsync(new PopupView(), true);
                }
                else
                {
                    if (App.CurApp.AppVer > App.CurVer)
                        await DisplayAlert(Resx.Lang.Strings.Information, Resx.Lang.Strings.NewVer, Resx.Lang.Strings.OK);
                    // Copies the image URLs, point and reward values, and RewSec into App statics
                    // so that pages opened later read them from App rather than App.CurApp.
                    App.MagImgUrl = App.CurApp.MagImgUrl;
                    App.WinImgUrl = App.CurApp.WinImgUrl;
                    App.GamImgUrl = App.CurApp.GamImgUrl;

                    App.PntInt = App.CurApp.PntInt;
                    App.PntRwd = App.CurApp.PntRwd;
                    App.PntSFB = App.CurApp.PntSFB;
                    App.GamCinRwd = App.CurApp.GamCinRwd;
                    App.GamCinPly = App.CurApp.GamCinPly;
                    App.GamPntErn = App.CurApp.GamPntErn;
                    App.GamPlyCnf = App.CurApp.GamPlyCnf;
                    App.Lvl1Q = App.CurApp.Lvl1Q;

                    App.RwdTmr = App.CurApp.RewSec;

                    // A flag value of 0 hides the related controls. These same checks are repeated
                    // after the credential-based layout below, because that layout turns some of
                    // the same controls visible again.
                    if (App.CurApp.FbsLog == 0)
                    {
                        EmailInput.IsVisible = false;
                        PasswordInput.IsVisible = false;
                        FEmailInput.IsVisible = false;
                        FPasswordInput.IsVisible = false;
                        Btn_Login.IsVisible = false;
                        ForgotPass.IsVisible = false;

                        AppRegister.IsVisible = false;
                        LblNewUsr.IsVisible = false;
                    }
                    if (App.CurApp.FbkLog == 0)
                    {
                        FcBkLog.IsVisible = false;
                    }
                    if (App.CurApp.GolLog == 0)
                    {
                        GogkLog.IsVisible = false;
                    }

                    if (App.CurApp.RegLog == 0)
                    {
                        AppRegister.IsVisible = false;
                        LblNewUsr.IsVisible = false;
                    }

                    if (App.CurApp.RfcReg == 0)
                    {
                        RefCde.IsVisible = false;
                    }

                    // Automatic login runs only when AutLog is 1, both saved values are non-empty,
                    // and the address ends in the "@fb.com" form that FbkData and FbkData2 build
                    // from a Facebook ID.
                    if (App.CurApp.AutLog == 1 & !string.IsNullOrEmpty(App.EML) && !string.IsNullOrEmpty(App.Pass) && App.EML.Contains("@fb.com"))
                    {

                        StkLogo.IsVisible = true;
                        StkLog.IsVisible = false;
                        StkEnd.IsVisible = true;

                        FEmailInput.IsVisible = false;
                        EmailInput.IsVisible = false;
                        FPasswordInput.IsVisible = false;
                        PasswordInput.IsVisible = false;


                        AppRegister.IsVisible = false;
                        LblNewUsr.IsVisible = false;
                        // The busy popup is popped here because LoginClicked pushes its own. Retry
                        // is reset so the login gets its full attempts. LoginClicked is async
                        // void, so this call is not awaited.
                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                            await PopupNavigation.Instance.PopAsync();
                        Retry = 0;
                        LoginClicked(null, null);
                    }
                    else
                    {
                        // With saved credentials, both sub-branches set the same visibility. The
                        // entries are hidden and only the Login button is offered, which submits
                        // the stored App.EML and App.Pass.
                        if (!string.IsNullOrEmpty(App.EML) && !string.IsNullOrEmpty(App.Pass))
                        {
                            if (App.EML.Contains("@fb.com") || App.EML.Contains("@Lansalor.example"))
                            {
                                StkLogo.IsVisible = true;
                                StkLog.IsVisible = true;
                                StkEnd.IsVisible = true;

                                FEmailInput.IsVisible = false;
                                EmailInput.IsVisible = false;
                                FPasswordInput.IsVisible = false;
                                PasswordInput.IsVisible = false;



                                AppRegister.IsVisible = false;
                                LblNewUsr.IsVisible = false;

                                Btn_Login.IsVisible = true;
                            }
                            else
                            {
                                StkLogo.IsVisible = true;
                                StkLog.IsVisible = true;
                                StkEnd.IsVisible = true;

                                FEmailInput.IsVisible = false;
                                EmailInput.IsVisible = false;
                                FPasswordInput.IsVisible = false;
                                PasswordInput.IsVisible = false;


                                AppRegister.IsVisible = false;
                                LblNewUsr.IsVisible = false;

                                Btn_Login.IsVisible = true;
                            }
                        }
                        else
                        {
                            // Without saved credentials, the registration controls are shown and
                            // the Login button is hidden. The email and password entries stay
                            // hidden in every branch, so a new user continues through registration
                            // or Facebook.
                            StkLogo.IsVisible = true;
                            StkLog.IsVisible = true;
                            StkEnd.IsVisible = true;

                            FEmailInput.IsVisible = false;
                            EmailInput.IsVisible = false;
                            FPasswordInput.IsVisible = false;
                            PasswordInput.IsVisible = false;


                            AppRegister.IsVisible = true;
                            LblNewUsr.IsVisible = true;

                            Btn_Login.IsVisible = false;
                        }

                        if (App.CurApp.FbsLog == 0)
                        {
                            EmailInput.IsVisible = false;
                            PasswordInput.IsVisible = false;
                            FEmailInput.IsVisible = false;
                            FPasswordInput.IsVisible = false;
                            Btn_Login.IsVisible = false;
                            ForgotPass.IsVisible = false;

                            
                            AppRegister.IsVisible = false;
                            LblNewUsr.IsVisible = false;

                        }
                        if (App.CurApp.FbkLog == 0)
                        {
                            FcBkLog.IsVisible = false;
                        }
                        if (App.CurApp.GolLog == 0)
                        {
                            GogkLog.IsVisible = false;
                        }

                        if (App.CurApp.RegLog == 0)
                        {
                            AppRegister.IsVisible = false;
                            LblNewUsr.IsVisible = false;
                        }

                        if (App.CurApp.RfcReg == 0)
                        {
                            RefCde.IsVisible = false;
                        }

                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                            await PopupNavigation.Instance.PopAsync();
                    }
                    // Runs after every branch of the settings-applied path. In the automatic-login
                    // case it makes StkLog visible again after it was hidden above.
                    StkLogo.IsVisible = true;
                    StkLog.IsVisible = true;
                    StkEnd.IsVisible = true;
                    StkSplsh.IsVisible = false;

                }
            }
            else
            {
                // The recursive call is not awaited. Each failed attempt raises the shared Retry
                // count until RetryN is reached.
                Retry += 1;
                if (Retry < RetryN)
                {
                    GetSettings();
                }
                else
                { 
                    // After the last failed attempt the login screen is shown anyway, together
                    // with a connection-problem alert.
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAsync();
                    StkLogo.IsVisible = true;
                    StkLog.IsVisible = true;
                    StkEnd.IsVisible = true;
                    StkSplsh.IsVisible = false;
                    await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                }
            }

        }

        /// <summary>
        /// Keeps App.EML in step with the entry. LoginClicked reads App.EML before it falls back to
        /// the entry text.
        /// </summary>
        private async void TxtChangedE(object sender, EventArgs e)
        {
            App.EML = EmailInput.Text;
        }

        /// <summary>
        /// Keeps App.Pass in step with the password entry, for the same reason as TxtChangedE.
        /// </summary>
        private async void TxtChangedP(object sender, EventArgs e)
        {
            App.Pass = PasswordInput.Text;
        }

      
        /// <summary>
        /// Reapplies the language-specific button images according to the current App.Lang.
        /// </summary>
        public async void LangChg(object sender, EventArgs e)
        {

            if (App.Lang == Language.AR)
            {
                Btn_Login.Source = "AppLoginA.png";
                FcBkLog.Source = "FacebookLoginA.png";
                GogkLog.Source = "GoogleLoginA.png";
                AppRegister.Source = "AppRegisterA.png";
            }
            else
            {
                Btn_Login.Source = "AppLogin.png";
                FcBkLog.Source = "FacebookLogin.png";
                GogkLog.Source = "GoogleLogin.png";
                AppRegister.Source = "AppRegister.png";
            }
        }
        /// <summary>
        /// Authenticates with App.EML and App.Pass, gathers location on a best-effort basis, and
        /// loads the user record by App.UID. It then applies any pending user update, writes
        /// location, country and login type, logs the login, and navigates to MainPageM. A missing
        /// user record re-enters the whole method until Retry reaches RetryN.
        /// </summary>
        private async void LoginClicked(object sender, EventArgs e)
        {
            App.PopMsg = -5;
            await PopupNavigation.Instance.PushAsync(new PopupView(), true);
            // Persists the current language before login, so it is saved even if the login fails.
            Settings.LastLang = App.Lang.ToString();

            // If either App value is empty, both are replaced by the entry texts. A stored address
            // is therefore never paired with a password from an entry.
            if (string.IsNullOrEmpty(App.EML) || string.IsNullOrEmpty(App.Pass))
            {
                App.EML = EmailInput.Text;
                App.Pass = PasswordInput.Text;
            }
            string Token;
            if (!string.IsNullOrEmpty(App.EML) && !string.IsNullOrEmpty(App.Pass))
            {
                Token = await _auth.LoginWithEmailPassword(App.EML,App.Pass);
                if (!Token.Contains("ERROR_"))
                {
                    // Credentials are saved only after the auth call succeeds, so GetSettings can
                    // reuse them on the next launch.
                    Settings.LastEmail = App.EML;
                    Settings.LastPass = App.Pass;
                    App.IsUserLoggedIn = true;
                    if(App.EML.Contains("@fb.com"))
                        App.FBLoggedIn = true;

                    // These counters are zeroed first, so they stay at zero if no user record is
                    // found.
                    App.CUL.GamPntL = 0;
                    App.CUL.GamCinL = 0;
                    App.CUL.WtcAdsL = 0;
                    App.CUL.WtcAdsPL = 0;
                    Placemark CurUsrPlace = null;
                    Location CurUsrLoc = null;
                    // Location is optional. Any failure leaves CurUsrLoc or CurUsrPlace null, and
                    // the login continues without coordinates or a placemark country.
                    try
                    {
                        var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));

                        CurLoc = null;
                        if (location != null)
                        {
                            CurUsrLoc = location;
                            CurLoc = location;
                            try
                            {
                                double Lat = CurLoc.Latitude;
                                double Lng = CurLoc.Longitude;
                                IEnumerable<Placemark> Add = await Geocoding.GetPlacemarksAsync(Lat, Lng);
                                // Only the first placemark is used. A null or empty result leaves
                                // CurUsrPlace null.
                                Placemark CurAdd = Add?.FirstOrDefault();


                                if (CurAdd != null)
                                {
                                    CurUsrPlace = CurAdd;
                                }
                            }
                            catch (FeatureNotSupportedException)
                            {
                                // Handle not supported on device exception
                            }
                            catch (Exception)
                            {
                                // Handle exception that may have occurred in geocoding
                            }
                        }
                    }
                    catch (FeatureNotSupportedException)
                    {
                        // Handle not supported on device exception
                    }
                    catch (FeatureNotEnabledException)
                    {
                        // Handle not enabled on device exception
                    }
                    catch (PermissionException)
                    {
                        // Handle permission exception
                    }
                    catch (Exception)
                    {
                        // Unable to get location
                    }



                    App.CurUsr = await firebaseHelper.GetUser(App.UID);
                    if (App.CurUsr != null)
                    {
                        // When a lock record exists for this UID, the user gets a
                        // connection-problem alert and the process is terminated.
                        if (await firebaseHelper.GetUserLock(App.UID) != null)
                        {
                            await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                            Process.GetCurrentProcess().Kill();
                        }
                        // UpdUsr 0 triggers UpdateAllUser followed by a fresh GetUser. A failed
                        // update, or a null record afterwards, also ends the process.
                        if (App.CurUsr.UpdUsr == 0)
                        {
                            if (await firebaseHelper.UpdateAllUser(App.UID))
                            {
                                App.CurUsr = await firebaseHelper.GetUser(App.UID);
                                if (App.CurUsr == null)
                                {
                                    await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                                    Process.GetCurrentProcess().Kill();
                                }
                            }
                            else
                            {
                                await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                                Process.GetCurrentProcess().Kill();
                            }
                        }


                        // A null, empty or "xx" code is normalized to "XX". It is replaced by the
                        // placemark's country code only when both a location and a placemark were
                        // found. For example, a stored "" with no location stays "XX".
                        if (App.CurUsr.CntCde == null || App.CurUsr.CntCde.Length == 0 || App.CurUsr.CntCde.ToUpper() == "XX")
                            App.CurUsr.CntCde = "XX";

                        // Latitude goes to LocT and longitude to LocG, as strings. Both stay empty
                        // without a location, and LogTime sends them as they are.
                        App.CurUsr.LocT = "";
                        App.CurUsr.LocG = "";
                        if (CurUsrLoc != null)
                        {
                            App.CurUsr.LocT = CurUsrLoc.Latitude.ToString();
                            App.CurUsr.LocG = CurUsrLoc.Longitude.ToString();

                            if (CurUsrPlace != null)
                            {
                                App.CurUsr.CntCde = CurUsrPlace.CountryCode;
                            }
                        }

                        App.CurUsr.LogTyp = "0";
                        if (App.FBLoggedIn)
                            App.CurUsr.LogTyp = "1";
                        // Resetting Retry here gives LogTime its own three attempts, independent
                        // of earlier failures in this flow.
                        Retry = 0;



                        App.CUL.GamPntL = Convert.ToInt32(App.CurUsr.GamPntL);
                        App.CUL.GamCinL = Convert.ToInt32(App.CurUsr.GamCinL);
                        App.CUL.WtcAdsL = Convert.ToInt32(App.CurUsr.WtcAdsL);
                        App.CUL.WtcAdsPL = Convert.ToInt32(App.CurUsr.WtcAdsPL);


                        // LogTime returns normally even after its final failure, so navigation
                        // below still happens.
                        await LogTime();
                        // When MsgFlg is 1, the alert shows MsgTxt followed directly by DrwVal's
                        // text.
                        if (App.CurApp.MsgFlg == 1)
                            await DisplayAlert(Resx.Lang.Strings.Information, App.CurApp.MsgTxt + App.CurApp.DrwVal.ToString(), Resx.Lang.Strings.OK);

                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                            await PopupNavigation.Instance.PopAsync();
                        // The application's MainPage is replaced with a MainPageM. Another
                        // MainPageM is then inserted before this page in Navigation, and this page
                        // is popped.
                        Xamarin.Forms.Application.Current.MainPage = new MainPageM();

                       
                        Navigation.InsertPageBefore(new MainPageM(), this);
                        await Navigation.PopAsync();


                    }
                    else
                    {
                        // A null user record counts as one failure. The popup is popped before
                        // re-entry, because the recursive LoginClicked authenticates again and
                        // pushes its own popup.
                        Retry += 1;
                        if (Retry < RetryN)
                        {
                            if (PopupNavigation.Instance.PopupStack.Count > 0)
                                await PopupNavigation.Instance.PopAsync();
                            
                            LoginClicked(null, null);
                        }
                        else
                        {
                            if (PopupNavigation.Instance.PopupStack.Count > 0)
                                await PopupNavigation.Instance.PopAsync();
                            if (!string.IsNullOrEmpty(App.UID))
                            {
                                // Substring(0, 8) requires App.UID to have at least 8 characters.
                                UidLbl.Text = App.UID.ToString().Substring(0, 8);
                            }
                            else
                            {
                                // This literal is shown when App.UID is null or empty.
                                UidLbl.Text = "AaBbCc";
                            }


                            await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                        }
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAsync();
                    // The token holding "ERROR_" is passed on to App.ShowError to be reported.
                    App.ShowError(Token);
                }

            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAsync();
                await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.Plz_Ent_Eml_Pass, Resx.Lang.Strings.OK);
            }

        }

        /// <summary>
        /// Sends the login record: type "1" for Facebook logins and "0" otherwise, the device
        /// address from GetDeviceMacAddress, the platform and version (for example "Android 10"),
        /// the stored coordinates and country code. On failure it awaits itself again with the
        /// shared Retry, and after RetryN attempts it shows an alert and returns.
        /// </summary>
        private async System.Threading.Tasks.Task LogTime()
        {

            if (App.FBLoggedIn)
                App.CurUsr.LogTyp = "1";
            else
                App.CurUsr.LogTyp = "0";
            string MacAdr = GetDeviceMacAddress();
            string OSAdr = DeviceInfo.Platform.ToString() + " " + DeviceInfo.VersionString.ToString();
            // The login time is App.SDT moved forward by App.ElpSec seconds. For example, SDT
            // 12:00:00 with ElpSec 90 gives 12:01:30.
            DateTime lgTm = App.SDT.AddSeconds(App.ElpSec);
            if (!await firebaseHelper.UpdateUserLog(App.UID, lgTm, App.CurUsr.LogTyp, App.CurVer, MacAdr, OSAdr,
                App.CurUsr.LocT, App.CurUsr.LocG, App.CurUsr.CntCde))
            {
                Retry += 1;
                if (Retry < RetryN)
                    await LogTime();
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAsync();
                    await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                }
            }
        }

       /// <summary>
       /// Logs in with Facebook, then derives App.EML and App.Pass from the Facebook ID. It tries
       /// FbkData first and falls back to FbkData2, which asks for fewer fields. The account is
       /// created only when FBLoggedIn is set and no user is logged in yet. Either way, success
       /// ends in LoginClicked.
       /// </summary>
       private async void SignUpClickedFB(object sender, EventArgs e)
        {
           
            App.PopMsg = -5;
            await PopupNavigation.Instance.PushAsync(new PopupView(), true);

            if (await FbkLogin())
            {

                string token;
                if (await FbkData())
                {
                   
                    if (App.FBLoggedIn && !App.IsUserLoggedIn)
                    {
                        token = await _auth.SignUpWithEmailPassword(App.EML, App.Pass);
                        // An address already in use means the derived account exists. The
                        // credentials are saved and the flow goes straight to login. This check
                        // has to come before the general "ERROR_" check, which would otherwise
                        // report it as an error.
                        if (token.Contains("ERROR_EMAIL_ALREADY_IN_USE"))
                        {
                            Settings.LastEmail = App.EML;
                            Settings.LastPass = App.Pass;

                            if (PopupNavigation.Instance.PopupStack.Count > 0)
                                await PopupNavigation.Instance.PopAsync();
                            
                            LoginClicked(sender, e);
                        }
                        else if (!token.Contains("ERROR_"))
                        {
                            Settings.LastEmail = App.EML;
                            Settings.LastPass= App.Pass;

                            // A new account also needs its user record. If SignUpComp fails, the
                            // user only gets a connection-problem alert, and the auth account
                            // remains without a record.
                            if (!await SignUpComp())
                            {
                                if (PopupNavigation.Instance.PopupStack.Count > 0)
                                    await PopupNavigation.Instance.PopAsync();
                                await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                            }
                            else
                            {
                               
                                if (PopupNavigation.Instance.PopupStack.Count > 0)
                                    await PopupNavigation.Instance.PopAsync();
                                LoginClicked(sender, e);
                            }
                        }
                        else
                        {
                            if (PopupNavigation.Instance.PopupStack.Count > 0)
                                await PopupNavigation.Instance.PopAsync();
                            App.ShowError(token);
                        }
                    }
                    else
                    {
                        // When the user is already logged in, or FBLoggedIn is not set, the popup
                        // is simply closed with no message.
                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                            await PopupNavigation.Instance.PopAsync();
                    }
                }
                else if (await FbkData2())
                {
                    
                    if (App.FBLoggedIn && !App.IsUserLoggedIn)
                    {

                        token = await _auth.SignUpWithEmailPassword(App.EML, App.Pass);
                        if (token.Contains("ERROR_EMAIL_ALREADY_IN_USE"))
                        {

                            Settings.LastEmail = App.EML;
                            Settings.LastPass = App.Pass;

                            if (PopupNavigation.Instance.PopupStack.Count > 0)
                                await PopupNavigation.Instance.PopAsync();

                            LoginClicked(sender, e);


                        }
                        else if (!token.Contains("ERROR_"))
                        {
                            Settings.LastEmail = App.EML;
                            Settings.LastPass = App.Pass;

                            if (!await SignUpComp())
                            {
                                if (PopupNavigation.Instance.PopupStack.Count > 0)
                                    await PopupNavigation.Instance.PopAsync();
                                await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                            }
                            else
                            {

                                if (PopupNavigation.Instance.PopupStack.Count > 0)
                                    await PopupNavigation.Instance.PopAsync();
                                LoginClicked(sender, e);
                            }
                        }
                        else
                        {
                            if (PopupNavigation.Instance.PopupStack.Count > 0)
                                await PopupNavigation.Instance.PopAsync();
                            App.ShowError(token);
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                            await PopupNavigation.Instance.PopAsync();
                    }
                }
                else
                {
                    // Both profile requests failed. The saved credentials are cleared so the next
                    // launch does not reuse them.
                    Settings.LastEmail = "";
                    Settings.LastPass = "";
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAsync();
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", Resx.Lang.Strings.FBRegErr, "Ok");
                }
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAsync();
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Cann't Login", "Ok");
            }

        }

        /// <summary>
        /// Asks for the "email" and "public_profile" permissions. Completed sets App.FBLoggedIn and
        /// returns true. Unauthorized and Error show the response message and return false.
        /// Canceled returns false without any message.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> FbkLogin()
        {
            var resultPermissions = new string[] { "email", "public_profile" };

            bool Result = false;

            FacebookResponse<bool> response = await CrossFacebookClient.Current.LoginAsync(resultPermissions);
            switch (response.Status)
            {
                case FacebookActionStatus.Completed:
                    App.FBLoggedIn = true;
                    Result = true;
                    break;
                case FacebookActionStatus.Unauthorized:
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Unauthorized", response.Message, "Ok");
                    break;
                case FacebookActionStatus.Error:
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", response.Message, "Ok");
                    break;
                case FacebookActionStatus.Canceled:

                    break;
            }
            return Result;
        }
        public async System.Threading.Tasks.Task<bool> FbkData()
        {
            try
            {
                FacebookResponse<string> userData = await CrossFacebookClient.Current.RequestUserDataAsync(new string[] {
                    "id",
                    "name",
                    "email",
                    "picture",
                    "cover",
                    "friends",
                }, new string[] { });
                JObject results = JObject.Parse(userData.Data);


                Profile = new Models.FacebookProfile()
                {
                    FullName = results["name"].ToString(),
                    Picture = new UriImageSource()
                    {
                        Uri =
                                new Uri(string.Format("{0}", results["picture"]["data"]["url"])),
                    },
                    Email = results["email"].ToString(),
                    ID = results["id"].ToString(),

                };
                App.FBLoggedIn = true;

                App.FB_ID= Profile.ID ;
                App.FB_Email = Profile.Email;
                App.FB_Name = Profile.FullName;
                App.FB_Image= Profile.Picture;
                App.EML = Profile.ID + "@fb.com";

                App.Pass = "P_" + Profile.ID + "_s";

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        /// <summary>
        /// Fallback used when FbkData fails. It asks only for "id" and "name", so App.FB_Email is
        /// set to "" and App.FB_Image is left unchanged. The derived address and password follow
        /// the same pattern as in FbkData.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> FbkData2()
        {
            try
            {
                FacebookResponse<string> userData = await CrossFacebookClient.Current.RequestUserDataAsync(new string[] {
                    "id",
                    "name"
                }, new string[] { });
                JObject results = JObject.Parse(userData.Data);


                Profile = new Models.FacebookProfile()
                {
                    FullName = results["name"].ToString(),
                    ID = results["id"].ToString()

                };
                App.FBLoggedIn = true;

                App.FB_ID = Profile.ID;
                App.FB_Email = "";
                App.FB_Name = Profile.FullName;
                App.EML = Profile.ID + "@fb.com";

                App.Pass = "P_" + Profile.ID + "_s";

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// When both App.EML and the email entry are empty, it generates an account. It draws 25
        /// random bytes and maps each to a character with rb % 36, so byte 37 becomes 'B'. The
        /// entry gets a "ZZZZZ" prefix before the result and a fixed domain suffix, App.EML gets
        /// the result without the prefix, and the password is "W_" plus the first 20 characters
        /// plus "_s".
        /// </summary>
        private async void SignUpClicked(object sender, EventArgs e)
        {

            if (string.IsNullOrEmpty(App.EML) & string.IsNullOrEmpty(EmailInput.Text))
            {
                string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
                byte[] randomBytes = new byte[25];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                    rng.GetBytes(randomBytes);
                string result = new string(randomBytes.Select(rb => chars[rb % chars.Length]).ToArray());
                EmailInput.Text = "ZZZZZ" + result + "@Lansalor.example";
                App.EML = result + "@Lansalor.example";
                PasswordInput.Text = "W_" + result.Substring(0, 20) + "_s";
                App.Pass = PasswordInput.Text;

            }

            App.PopMsg = -5;
            await PopupNavigation.Instance.PushAsync(new PopupView(), true);
            // Sign-up uses the entry texts, not App.EML and App.Pass.
            string token = await _auth.SignUpWithEmailPassword(EmailInput.Text, PasswordInput.Text);
            if (!token.Contains("ERROR_"))
            {


                // App.EML is overwritten with the entry text, which in the generated case is the
                // prefixed address. That is the value saved and later used by LoginClicked.
                // App.Pass came from the entry through generation or TxtChangedP.
                App.EML = EmailInput.Text;
                Settings.LastEmail = App.EML;
                Settings.LastPass = App.Pass;

                if (!await SignUpComp())
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAsync();
                    await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        await PopupNavigation.Instance.PopAsync();
                    LoginClicked(sender, e);
                }

            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    await PopupNavigation.Instance.PopAsync();
                App.ShowError(token);
            }

        }

        /// <summary>
        /// Builds the initial User record for App.UID and stores it with AddUser, returning
        /// AddUser's result. Facebook sign-ups fill the name, email and ID fields from the App.FB_*
        /// values, and other sign-ups leave them empty. All four timestamps use server time plus
        /// elapsed seconds. Starting points and coins come from the NewUsrGamPnt and NewUsrCin
        /// settings.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> SignUpComp()
        {
            User newusr = new User();
            newusr.Uid = App.UID;
            newusr.Uid2 = "00000";
            newusr.Eml = App.EML;
            newusr.Mob = "";
            newusr.Add = "";
            newusr.Ref = "";
            newusr.RefSrc = "";
            newusr.Lng = App.Lang;
            newusr.GamPntUsd = 0;

            if (App.FBLoggedIn)
            {
                newusr.LogTyp = "1";
                newusr.Nam = App.FB_Name;
                newusr.UsrEml = App.FB_Email;
                newusr.FbkId = App.FB_ID;
                newusr.FbkNam = App.FB_Name;
                newusr.FbkEml = App.FB_Email;
            }
            else
            {
                newusr.LogTyp = "0";
                newusr.Nam = "";
                newusr.UsrEml = "";
                newusr.FbkId = "";
                newusr.FbkNam = "";
                newusr.FbkEml = "";
            }
            newusr.LocG = "";
            newusr.LocT = "";
            newusr.LstLog = App.SDT.AddSeconds(App.ElpSec);
            newusr.GamPntPrm = App.CurApp.NewUsrGamPnt;
            newusr.GamPnt = App.CurApp.NewUsrGamPnt;
            newusr.GamScr = 0;
            newusr.GamCin = App.CurApp.NewUsrCin;
            newusr.LstInt = App.SDT.AddSeconds(App.ElpSec);
            newusr.LstRwd = App.SDT.AddSeconds(App.ElpSec);
            newusr.LstFbk = App.SDT.AddSeconds(App.ElpSec);
            newusr.PrsUpd = 0;
            newusr.LstVer = App.CurVer;
            newusr.WtcAds = 1;
            newusr.WtcAdsP = 0;
            // Uidv is built from the Encr results for GamPnt, GamCin and WtcAds, concatenated in
            // that order. The concatenation is passed with UIDA to AesOperation.EncryptString.
            string t1 = newusr.GamPnt.ToString();
            string Pnt = await firebaseHelper.Encr(t1);
            string t2 = newusr.GamCin.ToString();
            string Cn = await firebaseHelper.Encr(t2);
            string sv = Pnt + Cn;
            string t3 = newusr.WtcAds.ToString();
            string Wt = await firebaseHelper.Encr(t3);
            sv = sv + Wt;
            // PadLeft fills the UID up to 32 characters with leading 'a' and leaves longer values
            // unchanged. Lowercasing follows, so "AbC" becomes 29 'a' characters followed by
            // "abc".
            string UIDA = App.UID.PadLeft(32, 'a').ToLower();
            newusr.Uidv = AesOperation.EncryptString(UIDA, sv);

            // Uidu is built the same way from three Encr results of the WtcAdsP value.
            string t4 = newusr.WtcAdsP.ToString();
            string Pop = await firebaseHelper.Encr(t4);
            string Pop2= await firebaseHelper.Encr(t4);
            string sv1 = Pop + Pop2;
            string t5 = newusr.WtcAdsP.ToString();
            Pop = await firebaseHelper.Encr(t5);
            sv1 = sv1 + Pop;

            newusr.Uidu = AesOperation.EncryptString(UIDA, sv1);

            if (!await firebaseHelper.AddUser(newusr))
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Opens ResetPasswordPage on this page's navigation stack.
        /// </summary>
        private async void ResetPasswordClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ResetPasswordPage());
        }

    }
}
