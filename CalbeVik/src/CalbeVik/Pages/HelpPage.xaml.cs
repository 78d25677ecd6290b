/*
 * Shows the signed-in user's help-message thread and lets them post new messages. When the page
 * appears, and again after each successful send, it loads the user's messages through
 * FirebaseHelper, sets ViwRplT and ViwRplF from MsgSts, sorts the list by MsgDte and scrolls to
 * the newest entry, with a popup shown while this work runs. Sending first runs the text through
 * the Google Translate endpoint via GetRequest3, whose result is stored as UsrMsgT next to the
 * original. GetRequest, GetRequest2 and TranslateText call the same endpoint with other parsing.
 */
using CalbeVik.Helpers;
using CalbeVik.Models;
using CalbeVik.ViewModel;
using ModernHttpClient;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : ContentPage
    {
        private readonly LoginPageViewModel _viewModel;
        FirebaseHelper firebaseHelper = new FirebaseHelper();

        public HelpPage()
        {
            InitializeComponent();
            _viewModel = new LoginPageViewModel() { VisualElement = this };
        }

        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailPage)Application.Current.MainPage).Detail = (Page)(new NavigationPage(new GamesPage()) { BarBackgroundColor = App.barclor });
            return true;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Set before the popup is pushed, so PopupView finds this value when it is created.
            App.PopMsg = -5;
            // The push is not awaited, so loading starts while the popup animates in.
            PopupNavigation.Instance.PushAsync(new PopupView());

            var allMsg = await (firebaseHelper.GetUsrAllHlpMsg(App.CurUsr.Uid));
            if (allMsg.Count > 0)
            {
                for (int i = 0; i < allMsg.Count; i++)
                {
                    // Each message starts with ViwRplT true and ViwRplF false; only MsgSts 1 flips
                    // the pair.
                    allMsg[i].ViwRplT = true;
                    allMsg[i].ViwRplF = false;
                    if (allMsg[i].MsgSts == 1)
                    {
                        allMsg[i].ViwRplT = false;
                        allMsg[i].ViwRplF = true;
                        // The current time is App.SDT plus App.ElpSec seconds. A message with
                        // MsgSts 1 that is 10 or more days older than that is removed from
                        // Firebase. It stays in allMsg, so it is still listed on this visit.
                        if ((App.SDT.AddSeconds((App.ElpSec)) - allMsg[i].MsgDte).TotalDays >= 10)
                        {
                            await (firebaseHelper.DeleteUsrHlpMsg(allMsg[i].Uid, allMsg[i].UnqId));
                        }
                    }
                }

                // Sorting by MsgDte ascending puts the newest message last, which is the item that
                // ScrollTo targets.
                List<HlpMsg> newList = allMsg.OrderBy(x => x.MsgDte).ToList();
                ListMsg.ItemsSource = newList;
                ListMsg.ScrollTo(newList[newList.Count - 1], ScrollToPosition.Start, false);
            }
            else
            {
                ListMsg.ItemsSource = new List<HlpMsg>();
            }

            // Runs on both branches, so the popup pushed above is closed whether or not any
            // messages came back.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }

        void ListItmTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;
            if ((sender as ListView) != null)
                ((ListView)sender).SelectedItem = null; //de-select the row
        }

        static async Task<string> GetRequest(string instr)
        {
            // The same "auto" to "en" query as GetRequest3, but escaped with EscapeUriString,
            // which leaves characters such as & and ? unescaped in the q value.
            var url = $"https://translate.googleapis.com/translate_a/single?client=gtx&sl={"auto"}&tl={"en"}&dt=t&q={Uri.EscapeUriString(instr)}";
            string strResponseData = instr;
            using (HttpClient client = new HttpClient())
            {
                // Blocks on GetAsync and only awaits the body read; the status code is not
                // checked.
                using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult())
                {
                    var completeResponse = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(completeResponse))
                    {
                        int startindex = completeResponse.IndexOf("\"");
                        int endindex = completeResponse.IndexOf(",");
                        if (endindex - startindex > 0)
                        {
                            // Takes text from the first quote up to one character before the first
                            // comma. For a body starting [[["Hello","Hola", startindex is 3 and
                            // endindex is 10, so 6 characters are taken starting at the quote.
                            strResponseData = completeResponse.Substring(startindex, endindex - startindex - 1);
                        }
                    }
                    return strResponseData;
                }
            }
        }

        /// <summary>
        /// Same request and parsing as GetRequest; the only difference is that the response content
        /// is disposed through its own using block.
        /// </summary>
        static async Task<string> GetRequest2(string instr)
        {
            var url = $"https://translate.googleapis.com/translate_a/single?client=gtx&sl={"auto"}&tl={"en"}&dt=t&q={Uri.EscapeUriString(instr)}";
            string strResponseData = instr;
            using (HttpClient client = new HttpClient())
            {
                using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult())
                using (HttpContent content = response.Content)
                {
                    var completeResponse = await content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(completeResponse))
                    {
                        int startindex = completeResponse.IndexOf("\"");
                        int endindex = completeResponse.IndexOf(",");
                        if (endindex - startindex > 0)
                        {
                            strResponseData = completeResponse.Substring(startindex, endindex - startindex - 1);
                        }
                    }
                    return strResponseData;
                }
            }
        }

        static async Task<string> GetRequest3(string instr)
        {
            // EscapeDataString encodes &, ? and spaces, so user text cannot split or end the q
            // parameter.
            var url = $"https://translate.googleapis.com/translate_a/single?client=gtx&sl={"auto"}&tl={"en"}&dt=t&q={Uri.EscapeDataString(instr)}";
            string strResponseData = instr;
            try
            {
                // NativeMessageHandler from ModernHttpClient sends the request through the
                // platform's native HTTP stack.
                using (HttpClient client = new HttpClient(new NativeMessageHandler()))
                {
                    var response = await client.GetAsync(url);
                    if (response.IsSuccessStatusCode)
                    {
                        var completeResponse = await response.Content.ReadAsStringAsync();
                        if (!string.IsNullOrEmpty(completeResponse))
                        {
                            // The +1 skips the opening quote. For [[["Hello","Hola" startindex is
                            // 4, the next quote is at 9, and Substring(4, 5) yields Hello. With no
                            // quote at all, startindex becomes 0.
                            int startindex = completeResponse.IndexOf("\"") + 1;
                            int endindex = completeResponse.IndexOf("\"", startindex);
                            if (endindex - startindex > 0)
                            {
                                strResponseData = completeResponse.Substring(startindex, endindex - startindex);
                            }
                        }
                        return strResponseData;
                    }
                    // A non-success status falls back to the untranslated input, as does any
                    // exception below, so the caller always gets a usable string.
                    return strResponseData; ;
                }
            }
            catch (Exception)
            {
                return strResponseData;
            }
        }

        async void AddMsgBtnClk(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(MsgInput.Text))
            {
                App.PopMsg = -5;
                PopupNavigation.Instance.PushAsync(new PopupView());
                // Disabled until the send and reload finish, so the message cannot be posted twice
                // while the awaits are pending.
                BtnAddMsg.IsEnabled = false;

                var transmsg = await GetRequest3(MsgInput.Text);

                Random random = new Random();
                // 15 characters, each drawn at random from the 36 uppercase letters and digits,
                // then suffixed with the user's Uid to form the message key that DeleteUsrHlpMsg
                // later uses.
                string unqid = new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", 15)
                  .Select(s => s[random.Next(s.Length)]).ToArray());
                unqid = unqid + App.CurUsr.Uid;

                // Timestamped from the same App.SDT plus App.ElpSec clock that OnAppearing uses
                // for the 10-day age check.
                DateTime netdt = App.SDT.AddSeconds((App.ElpSec));
                var msgobj = new HlpMsg
                {
                    Uid = App.CurUsr.Uid,
                    UsrNam = App.CurUsr.Nam,
                    UsrMsg = MsgInput.Text.ToString().Trim(),
                    RplMsg = "",
                    MsgSts = 0,
                    MsgDte = netdt,
                    UnqId = unqid,
                    UsrMsgT = transmsg,
                    RplMsgT = ""
                };



                // AddHlpMsg returns false when the write fails. In that case the input text is
                // kept and a connection-problem alert is shown.
                if (await firebaseHelper.AddHlpMsg(msgobj))
                {

                    MsgInput.Text = "";

                    // Reloads the whole thread so the new message appears in MsgDte order. Unlike
                    // OnAppearing, this reload deletes nothing.
                    var allMsg = await firebaseHelper.GetUsrAllHlpMsg(App.CurUsr.Uid);
                    if (allMsg.Count > 0)
                    {

                        for (int i = 0; i < allMsg.Count; i++)
                        {
                            allMsg[i].ViwRplT = true;
                            allMsg[i].ViwRplF = false;
                            if (allMsg[i].MsgSts == 1)
                            {
                                allMsg[i].ViwRplT = false;
                                allMsg[i].ViwRplF = true;
                            }
                        }

                        List<HlpMsg> newList = allMsg.OrderBy(x => x.MsgDte).ToList();
                        ListMsg.ItemsSource = newList;
                        // Scrolls the newest message into view, then aligns it to the top of the
                        // list.
                        ListMsg.ScrollTo(newList[newList.Count - 1], ScrollToPosition.MakeVisible, false);
                        ListMsg.ScrollTo(newList[newList.Count - 1], ScrollToPosition.Start, false);
                    }
                    else
                    {
                        ListMsg.ItemsSource = new List<HlpMsg>();
                    }


                }
                else
                {
                    await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                }

                // Re-enabled on both outcomes, before the popup is dismissed.
                BtnAddMsg.IsEnabled = true;

                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAsync();
                }

            }
        }

        public async Task<string> TranslateText(string input)
        {
            var url = $"https://translate.googleapis.com/translate_a/single?client=gtx&sl={"auto"}&tl={"en"}&dt=t&q={Uri.EscapeUriString(input)}";

            HttpClient httpClient = new HttpClient();

            // Blocks on GetStringAsync via Result, then cuts from the first quote to one character
            // before the first comma, the same as GetRequest.
            var result = httpClient.GetStringAsync(url).Result;
            string transotext = input;
            if (result != null)
            {
                var firstIndex = result.IndexOf("\"");
                var secondIndex = result.IndexOf(",");
                transotext = result.Substring(firstIndex, secondIndex - firstIndex - 1);
            }
            return transotext;
        }
        async void DoBtnClk(System.Object sender, System.EventArgs e)
        {
        }

    }
}
