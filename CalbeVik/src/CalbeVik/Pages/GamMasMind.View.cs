/*
 * A game page that builds its whole layout in code and switches between a question view and a
 * result view. The question view shows entries copied from the view model object VMgmm. The player
 * picks one of eight shape images, which fills the current selection (sel), and then submits or
 * clears it. OnAppearingVm must run first: it awaits VMgmm.InIt() before ResetToGame reads
 * VMgmm.obj, scores and time. ResetToNotUnderStands shows the result view. The next, double-check
 * and exit handlers set nxtQsnB, a flag that ResetToGame clears when a new question starts.
 */
using System;

using CalbeVik.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;
using MarcTron.Plugin.Controls;

namespace CalbeVik.Pages {
		public partial class GamMasMind : ContentPage {

        #region Initalize and Load Page
        


        /// <summary>
        /// The view model is initialised before the game UI is built, because ResetToGame reads
        /// VMgmm.obj, scr, cin and itmTim. A failure is reported and the game is not started, but
        /// base.OnAppearing still runs.
        /// </summary>
        private async void OnAppearingVm(){

            try{  await VMgmm.InIt();  //vm object
                  scr = 0;
                  Device.BeginInvokeOnMainThread(() => ResetToGame());  //start Game
            }catch(Exception ex){
              ErrorReport.Report(new Exception("GMM,28, InIt()", ex));  
            }
            base.OnAppearing();
        }

        #endregion

        #region Change Game Control  UI

        /// <summary>
        /// st true (the default) also awaits NXTQstask(false) and blanks every GameArr entry before
        /// they are refilled from the view model.
        /// </summary>
        void ResetToGame(bool st=true){

        Device.BeginInvokeOnMainThread(async() => {

           // Reset so a click left over from the previous round does not skip the new question.
           nxtQsnB = false; //wait for nxt qsn press
            GameRes.IsVisible = false;  //res ui
            GameQsn.IsVisible = true; //game ui
            BtnNxt.IsVisible=BtnDS.IsVisible = ExtBtn.IsVisible=false;
            
           if(st){//from not2u end/ scrTim_Elapsed
             await NXTQstask(false); 
            try{ for( int i=0; i<GameArr.Length; i++) 
               GameArr[i].Button_Shape = GameArr[i].Button_Text= GameArr[i].Button_color = ""; }catch(Exception xe){}
            }

           Qbt = VMgmm.obj;
           LblUsrScr.Text = VMgmm.scr.ToString(); 
           LblUsrCin.Text = VMgmm.cin.ToString();   //info.
           LblLvLMsg.Text = "0"; LblLvLTim.Text = STls.minToSec(VMgmm.itmTim);  

           // Copies the view model entries by index, so Qbt must hold at least GameArr.Length
           // items; a null entry leaves its slot blank.
           for(int i=0; i<GameArr.Length; i++){
           if(Qbt[i]!=null){

             GameArr[i].Button_Shape = Qbt[i].Button_Shape;
             GameArr[i].Button_Text = Qbt[i].Button_Text;   
             GameArr[i].Button_color= Qbt[i].Button_color;

           }else{
               GameArr[i].Button_Shape = GameArr[i].Button_Text = GameArr[i].Button_color = "";
             } 
           }
           // Clearing ItemsSource first makes the list rebind, because the same GameArr array
           // instance is assigned again.
           xGameQsn.ItemsSource = null; 
           xGameQsn.ItemsSource = GameArr;

          await MarkAnim(xGameQsn,BleErr: true); //app effect
          //Occurs when display page
          scrTim_Elapsed(null);
        });
      }

        /// <summary>
        /// btn true shows the next and double-check buttons and hides the exit button; btn false
        /// shows only the exit button. The game and result grids swap visibility in either case.
        /// </summary>
        void ResetToNotUnderStands(bool btn){

        Device.BeginInvokeOnMainThread(async() => {
             //set to GameRes Page
            GameRes.IsVisible = true; GameQsn.IsVisible = false;
            //game btn
            BtnNxt.IsVisible=BtnDS.IsVisible =btn; ExtBtn.IsVisible =!btn;

            FFLblMsg.IsVisible=LblMsg.IsVisible=false;         
            // The answer image and result stack are shown only when VMgmm.sfs is true.
            AnsResImg.IsVisible=ResltStk.IsVisible=VMgmm.sfs;   

           // Pulses the message frame: it grows to 1.1 over 125 ms, then returns to 1 over 50 ms.
           // This runs only when btn is true.
           if(btn) await FFLblMsg.ScaleTo(1.1,125).ContinueWith((arg) => FFLblMsg.ScaleTo(1, 50));

           //info.
           Device.BeginInvokeOnMainThread(() => {
           LblUsrScr.Text = VMgmm.scr.ToString(); 
           LblUsrCin.Text = VMgmm.cin.ToString();   
           LblLvLMsg.Text = "0"; LblLvLTim.Text = STls.minToSec(VMgmm.itmTim);  
           });
        });  
      }

        #endregion

        #region Events

        /// <summary>
        /// The shape buttons carry their index as CommandParameter. Any value outside "0" to "7" is
        /// ignored, so uint.Parse only ever sees a digit.
        /// </summary>
        private void Button_Sel_ClickedVm(object sender, EventArgs e)
        { //change in model size

            ImageButton ss = (sender as ImageButton);  //button are dummi holder of image with multible colors

            string st = ss.CommandParameter?.ToString();
            if(st=="0"|| st=="1"|| st=="2"|| st=="3"||st=="4"|| st=="5"|| st=="6"|| st=="7"){
              //set to img btn
               if(ColBtn is null) ColBtn= new ImageButton();
              //change img size
               CheckDuplicate(ss.Source.ToString(),(uint.Parse(st))); //check for duplicates
               // The previously highlighted button goes back to 50 and the new one grows to 65. A
               // fresh ImageButton has no width set, so nothing is resized on the first pick.
               if(ColBtn.WidthRequest>0.0)ColBtn.HeightRequest = ColBtn.WidthRequest = 50; //old img
               ss.WidthRequest = 65; ss.HeightRequest = 65; //new img
               ColBtn = ss;

               ColBtn.Source = ss.Source; ColBtn.StyleId =ss.StyleId; ColBtn.CommandParameter=ss.CommandParameter; 
             //set to main grid display
               sel.Shape = VMgmm.img[st];
               // The colour comes from the clr table indexed by IsSolid, and the shape comes from
               // img indexed by the button number.
               sel.Color = VMgmm.clr[IsSolid];
               sel.Text = st;
            }
        }


        public void Button_Chk_ClickedVm(object sender, EventArgs e)
        { //check button btn2 captures ans images
            // QsnCompl stays true after the first submit, so further taps are ignored until other
            // code clears it. The delete handler is blocked by the same flag.
            if (QsnCompl) { return; }//prevent repeat submition
            QsnCompl = true; //complt qsn ans submit for new one
            CloseAWK?.Stop();
            //animation
            Device.BeginInvokeOnMainThread(async() => { await ChkAnim(C_Hld); });
        }


        private void ResltStkbgr(object sender, EventArgs e)
        { ResltStk.IsVisible = false; }


        public void Button_Del_ClickedVm(object sender, EventArgs e)
        {
            if (QsnCompl) { return; }//prevent repeat submition
            //animation
            Device.BeginInvokeOnMainThread(() => { sel.Shape = sel.Text = sel.Color= ""; });
        }


        /// <summary>
        /// nxtQsnB is set only while the button is visible, so the click cannot count while the
        /// result view is hidden.
        /// </summary>
        private async void BtnNxtclkVm(object sender, EventArgs e)
        {  //next btn leads to disable/true/Nxt btn press/while BtnDS is false
            if (BtnNxt.IsVisible)  {
                  nxtQsnB = true;
            }
        }


        private async void BtnDSclkVm(object sender, EventArgs e)
        {  //double check sec. Yes btn leads to disable //next btn
            if (BtnDS.IsVisible)  {
                  nxtQsnB = true;
            }
        }


        private void BtnExtVm(object sender, EventArgs e)
        {//demo test mode then next this game
            // Also sets DemoTest, unlike the next and double-check buttons.
            nxtQsnB=true; DemoTest=true;
        }


        public void HowToPlyPageClk(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => {
                var tmp = new howToPlay();
                await Navigation.PushModalAsync(tmp);
            });
        }

        #endregion

        #region Layout

        /// <summary>
        /// Used only on Android and iOS; on other platforms AdsId is null.
        /// </summary>
        const string AdUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

        static readonly Color PageBg = Color.FromRgb(230, 224, 236);
        static readonly Color Gold = Color.FromRgb(255, 192, 0);
        static readonly Color Purple = Color.FromRgb(112, 48, 160);

        StackLayout PlyStk, GamBtnStk, ResltStk;
        Label LblUsrCin, LblUsrCinLbl, LblUsrPnt, LblUsrPntLbl, LblUsrScr, LblUsrScrLbl, LblLvLMsg, LblLvLTim, LblMsg;
        ImageButton HowToPly, Btn0, Btn1, Btn2, Btn3, Btn4, Btn5, Btn6, Btn7, BtnDone, BtnDel, AnsResImg, BtnDS, BtnNxt, ExtBtn;
        Grid GridMain, GameQsn, GameGrid, GameRes, colorGrid;
        Frame FFLblMsg;
        MTAdView myAds;

        /// <summary>
        /// Builds the page in code. The top grid has three equal columns and rows of 42, 2, 28, 2,
        /// 28, 2, 320 and 5. The game stack and result stack both sit in row 6, and visibility
        /// decides which one shows. Inside GridMain, columns are 8:2 star and rows are 30, 200, 10
        /// and 90. The shape grid has five columns: pairs of shape buttons fill columns 0 to 3, and
        /// delete and done are in column 4.
        /// </summary>
        void InitializeComponent(){

            BackgroundColor = PageBg;

            //coins / points / score info frames
            LblUsrCin = InfoLbl("LblUsrCin", 0, TextAlignment.End);
            LblUsrCinLbl = InfoLbl("LblUsrCinLbl", 1, TextAlignment.Start);
            var cinFrm = InfoFrame(0, 0, 1, new Thickness(1), true);
            cinFrm.Content = InfoGrid(LblUsrCin, LblUsrCinLbl);

            LblUsrPnt = InfoLbl("LblUsrPnt", 0, TextAlignment.End);
            LblUsrPntLbl = InfoLbl("LblUsrPntLbl", 1, TextAlignment.Start);
            var pntFrm = InfoFrame(0, 2, 1, new Thickness(1), true);
            pntFrm.Content = InfoGrid(LblUsrPnt, LblUsrPntLbl);

            HowToPly = new ImageButton { StyleId = "HowToPly", Margin = 0, BackgroundColor = Color.Transparent, Aspect = Aspect.AspectFit,
                                         HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(HowToPly, 0); Grid.SetColumn(HowToPly, 1);
            HowToPly.Clicked += HowToPlyClk;

            LblUsrScr = InfoLbl("LblUsrScr", 0, TextAlignment.End); LblUsrScr.IsVisible = false;
            LblUsrScrLbl = InfoLbl("LblUsrScrLbl", 1, TextAlignment.Start); LblUsrScrLbl.IsVisible = false;
            var scrFrm = InfoFrame(0, 1, 1, new Thickness(1), true);
            scrFrm.IsVisible = false;
            scrFrm.Content = InfoGrid(LblUsrScr, LblUsrScrLbl);

            //level msg / time
            LblLvLMsg = LvlLbl("LblLvLMsg", 2);
            var msgFrm = InfoFrame(2, 0, 3, new Thickness(0, 0, 0, 2), false);
            msgFrm.Content = LblLvLMsg;

            LblLvLTim = LvlLbl("LblLvLTim", 4);
            var timFrm = InfoFrame(4, 0, 3, new Thickness(0, 0, 0, 2), false);
            timFrm.Content = LblLvLTim;

            //game area
            GameQsn = GameGrd("GameQsn", 0, 0);
            GameGrid = GameGrd("GameGrid", 1, 0);
            GameRes = GameGrd("GameRes", 1, 1);

            colorGrid = new Grid { StyleId = "colorGrid" };
            Grid.SetRow(colorGrid, 3); Grid.SetColumn(colorGrid, 0); Grid.SetColumnSpan(colorGrid, 2);
            for(int i=0; i<5; i++) colorGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            colorGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            colorGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });

            Btn0 = SelBtn("Btn0", "0", 0, 0);
            Btn1 = SelBtn("Btn1", "1", 0, 1);
            Btn2 = SelBtn("Btn2", "2", 1, 0);
            Btn3 = SelBtn("Btn3", "3", 1, 1);
            Btn4 = SelBtn("Btn4", "4", 2, 0);
            Btn5 = SelBtn("Btn5", "5", 2, 1);
            Btn6 = SelBtn("Btn6", "6", 3, 0);
            Btn7 = SelBtn("Btn7", "7", 3, 1);
            BtnDone = CtlBtn("BtnDone", "B_Ok", 1);
            BtnDone.Clicked += Button_Chk_Clicked;
            BtnDel = CtlBtn("BtnDel", "B_Del", 0);
            BtnDel.Clicked += Button_Del_Clicked;

            colorGrid.Children.Add(Btn0); colorGrid.Children.Add(Btn1);
            colorGrid.Children.Add(Btn2); colorGrid.Children.Add(Btn3);
            colorGrid.Children.Add(Btn4); colorGrid.Children.Add(Btn5);
            colorGrid.Children.Add(Btn6); colorGrid.Children.Add(Btn7);
            colorGrid.Children.Add(BtnDone); colorGrid.Children.Add(BtnDel);

            GridMain = new Grid { StyleId = "GridMain", Padding = new Thickness(2, 2, 2, 2),
                                  VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            GridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
            GridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            GridMain.RowDefinitions.Add(new RowDefinition { Height = 30 });
            GridMain.RowDefinitions.Add(new RowDefinition { Height = 200 });
            GridMain.RowDefinitions.Add(new RowDefinition { Height = 10 });
            GridMain.RowDefinitions.Add(new RowDefinition { Height = 90 });
            GridMain.Children.Add(GameQsn);
            GridMain.Children.Add(GameGrid);
            GridMain.Children.Add(GameRes);
            GridMain.Children.Add(colorGrid);

            GamBtnStk = new StackLayout { StyleId = "GamBtnStk", VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(GamBtnStk, 6); Grid.SetColumn(GamBtnStk, 0); Grid.SetColumnSpan(GamBtnStk, 3);
            GamBtnStk.Children.Add(GridMain);

            //result area
            AnsResImg = new ImageButton { StyleId = "AnsResImg", IsVisible = false, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center,
                                          HeightRequest = 160, Aspect = Aspect.AspectFit, BackgroundColor = Color.Transparent };

            LblMsg = new Label { StyleId = "LblMsg", TextColor = Purple, FontSize = 16, FontAttributes = FontAttributes.Bold,
                                 HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand,
                                 HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

            FFLblMsg = new Frame { StyleId = "FFLblMsg", HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand,
                                   HeightRequest = 80, BorderColor = Gold, CornerRadius = 10, Padding = 0, Margin = new Thickness(2, 25),
                                   BackgroundColor = Gold, HasShadow = false, Content = LblMsg };
            Grid.SetRow(FFLblMsg, 2); Grid.SetColumn(FFLblMsg, 0); Grid.SetColumnSpan(FFLblMsg, 2);

            BtnDS = ResBtn("BtnDS", BtnDSclk);
            BtnNxt = ResBtn("BtnNxt", BtnNxtclk);
            ExtBtn = ResBtn("ExtBtn", BtnExt);

            ResltStk = new StackLayout { StyleId = "ResltStk", VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, IsVisible = false };
            Grid.SetRow(ResltStk, 6); Grid.SetColumn(ResltStk, 0); Grid.SetColumnSpan(ResltStk, 3);
            ResltStk.Children.Add(AnsResImg);
            ResltStk.Children.Add(FFLblMsg);
            ResltStk.Children.Add(BtnDS);
            ResltStk.Children.Add(BtnNxt);
            ResltStk.Children.Add(ExtBtn);

            //top grid
            var topGrd = new Grid { Padding = new Thickness(1, 1, 1, 1), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center,
                                    RowSpacing = 2, ColumnSpacing = 2 };
            for(int i=0; i<3; i++) topGrd.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            foreach(double h in new double[] { 42, 2, 28, 2, 28, 2, 320, 5 })
               topGrd.RowDefinitions.Add(new RowDefinition { Height = h });
            topGrd.Children.Add(cinFrm);
            topGrd.Children.Add(pntFrm);
            topGrd.Children.Add(HowToPly);
            topGrd.Children.Add(scrFrm);
            topGrd.Children.Add(msgFrm);
            topGrd.Children.Add(timFrm);
            topGrd.Children.Add(GamBtnStk);
            topGrd.Children.Add(ResltStk);

            PlyStk = new StackLayout { StyleId = "PlyStk", VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            PlyStk.Children.Add(topGrd);

            //ads
            myAds = new MTAdView { StyleId = "myAds", IsVisible = true, PersonalizedAds = true,
                                   VerticalOptions = LayoutOptions.EndAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };
            myAds.AdsId = (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS) ? AdUnitId : null;
            myAds.HeightRequest = Device.Idiom == TargetIdiom.Phone ? 50
                                : (Device.Idiom == TargetIdiom.Tablet || Device.Idiom == TargetIdiom.Desktop) ? 90 : 0;

            var adStk = new StackLayout { VerticalOptions = LayoutOptions.EndAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, Margin = new Thickness(5, 0) };
            adStk.Children.Add(myAds);

            var root = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(5) };
            root.Children.Add(PlyStk);
            root.Children.Add(adStk);

            Content = root;
        }

        /// <summary>
        /// A column span is applied only when span is greater than 1; a span of 1 is already the
        /// default.
        /// </summary>
        Frame InfoFrame(int row, int col, int span, Thickness margin, bool shadow){
            var frm = new Frame { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand,
                                  BorderColor = Gold, CornerRadius = 10, Padding = 0, Margin = margin,
                                  BackgroundColor = Purple, HasShadow = shadow };
            Grid.SetRow(frm, row); Grid.SetColumn(frm, col);
            if(span > 1) Grid.SetColumnSpan(frm, span);
            return frm;
        }

        /// <summary>
        /// Stacks two labels in auto-height rows. The labels pick their own rows: InfoLbl sets row
        /// 0 or 1.
        /// </summary>
        Grid InfoGrid(Label top, Label bottom){
            var grd = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand,
                                 Padding = 0, Margin = 0, RowSpacing = 0, ColumnSpacing = 0 };
            grd.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grd.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grd.Children.Add(top);
            grd.Children.Add(bottom);
            return grd;
        }

        /// <summary>
        /// Each label starts with the text "Coins". Callers choose row 0 or 1 and align the text to
        /// the end or start, so the pair meets in the middle of the frame.
        /// </summary>
        Label InfoLbl(string id, int row, TextAlignment vAlign){
            var lbl = new Label { StyleId = id, BackgroundColor = Color.Transparent, Margin = 0, Padding = 0,
                                  HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand,
                                  HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = vAlign,
                                  Text = "Coins", TextColor = Gold, FontSize = 14, FontAttributes = FontAttributes.Bold };
            Grid.SetRow(lbl, row); Grid.SetColumn(lbl, 0);
            return lbl;
        }

        Label LvlLbl(string id, int row){
            var lbl = new Label { StyleId = id, Padding = 1, BackgroundColor = Color.Transparent,
                                  HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand,
                                  VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center,
                                  Text = "Points", TextColor = Gold, FontSize = 16, FontAttributes = FontAttributes.Bold };
            Grid.SetRow(lbl, row); Grid.SetColumn(lbl, 0); Grid.SetColumnSpan(lbl, 2);
            return lbl;
        }

        Grid GameGrd(string id, int row, int col){
            var grd = new Grid { StyleId = id, ColumnSpacing = 0, RowSpacing = 1, Padding = 0,
                                 VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(grd, row); Grid.SetColumn(grd, col);
            return grd;
        }

        /// <summary>
        /// Loads the image "MMG0" plus the index plus ".png". The col and row arguments are given
        /// in that order, so Btn1 (col 0, row 1) sits under Btn0.
        /// </summary>
        ImageButton SelBtn(string id, string prm, int col, int row){
            var btn = new ImageButton { StyleId = id, Source = "MMG0" + prm + ".png", CommandParameter = prm,
                                        BackgroundColor = Color.Transparent, Padding = 0,
                                        HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            Grid.SetColumn(btn, col); Grid.SetRow(btn, row);
            btn.Clicked += Button_Sel_Clicked;
            return btn;
        }

        ImageButton CtlBtn(string id, string src, int row){
            var btn = new ImageButton { StyleId = id, Source = src, Margin = new Thickness(3, 1),
                                        VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand,
                                        BorderWidth = 0, BackgroundColor = Color.Transparent };
            // All control buttons go in the fifth column, at the given row.
            Grid.SetColumn(btn, 4); Grid.SetRow(btn, row);
            return btn;
        }

        /// <summary>
        /// These buttons start hidden; ResetToNotUnderStands decides which of them to show.
        /// </summary>
        ImageButton ResBtn(string id, EventHandler clk){
            var btn = new ImageButton { StyleId = id, BackgroundColor = Color.Transparent, Aspect = Aspect.AspectFill,
                                        WidthRequest = 220, IsVisible = false,
                                        HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            btn.Clicked += clk;
            return btn;
        }

        #endregion

    }//eoCS
}//eons
