/*
 * Runs the question loop of a quiz game page. GetNextItm draws a random item for the current level
 * and question, shows the question and answer controls for its item type, and starts a one-second
 * timer that counts down the item's time limit. An answer from the option buttons, from the
 * typed-number keypad or from the timeout goes to GetAnsRes, which stops the timer, switches to
 * the result view and scores the answer. A correct answer adds points and moves to the next
 * question, and finishing a level either offers a rewarded video or writes the capped points to
 * the user record through FirebaseHelper; if that write fails, the local totals are rolled back. A
 * wrong answer sets AlwCtu false, so Next leaves to the games list, while paying coins sets AlwCtu
 * back and retries the same question number. Shared state lives in page fields (CurLvl, CurQsn,
 * ErnScr, cgi, the timer) and in App's user, point and clock values.
 */
using System;
using System.Diagnostics;
using CalbeVik.Models;
using MarcTron.Plugin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CalbeVik.Helpers;

namespace CalbeVik.Pages
{
    public partial class GamePlay : ContentPage
    {
        /// <summary>
        /// Ans holds the chosen option (1–4), the typed number, or -9 from a timeout or from text
        /// that does not parse. Any of these runs the scoring branch. -1 returns to the question
        /// view and loads the next item. -99 only swaps to the result view. Returns true on every
        /// path.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> GetAnsRes(int Ans)
        {
            // The timer is stopped and disposed first so that later ticks do not call GetAnsRes
            // again while this answer is handled; GetNextItm builds a new timer for the next item.
            _timer.Enabled = false;
            _timer.Dispose();
            QsnStk.IsVisible = false;
            ResltStk.IsVisible = true;

            if (Ans != -1 & Ans != -99)
            {
                // The countdown label must be visible and hold text when an answer arrives;
                // otherwise the connection-problem alert is shown and the process is killed.
                if (LblAnsTim.IsVisible == false || string.IsNullOrEmpty(LblAnsTim.Text.ToString()))
                {
                    await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                    Process.GetCurrentProcess().Kill();

                }
                // The result view starts with only Exit visible; the branches below decide whether
                // Next, the video button or the pay-coin button appear.
                BtnNxt.IsVisible = false;
                BtnDS.IsVisible = false;
                PayCinBtn.IsVisible = false;
                ExtBtn.IsVisible = true;


                // Arabic mode uses image variants with an A suffix; the same pattern repeats for
                // every button image below.
                if (App.Lang == Language.AR)
                {
                    ExtBtn.Source = "B_GamExitA.png";
                    BtnNxt.Source = "B_NextA.png";

                }
                else
                {
                    ExtBtn.Source = "B_GamExit.png";
                    BtnNxt.Source = "B_Next.png";
                }

                LblMsg.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;

                // MstWtch is cleared for every scored answer and set again only when a level end
                // offers a rewarded video.
                MstWtch = false;
                // The answer is compared as a string, so option 2 matches an ItmAns of "2"; an
                // empty ItmAns never counts as correct.
                if (Ans.ToString() == cgi.ItmAns && cgi.ItmAns.Length > 0)
                {
                    LblMsg.IsVisible = false;
                    FFLblMsg.IsVisible = false;

                    if (App.Lang == Language.AR)
                    {
                        AnsResImg.Source = "CorrectA.png";
                    }
                    else
                    {
                        AnsResImg.Source = "Correct.png";
                    }
                    AnsResImg.IsVisible = true;
                    LblMsg.Text = Resx.Lang.Strings.Correct_answer;
                    LblMsg.TextColor = Color.FromHex("#7030A0");
                    // Points build up in ErnScr across the level and are written to the user
                    // totals only when the level ends.
                    ErnScr += cgi.ItmPnt;
                    CurQsn++;

                    // A level holds CurLvl + App.Lvl1Q questions. For example, with CurLvl 2 and
                    // Lvl1Q 3, the fifth correct answer makes CurQsn 6, which is greater than 5,
                    // so the level is finished.
                    if (CurQsn > (CurLvl + App.Lvl1Q))

                    {
                        // Finishing a level resets the coin-retry counter, starts the next level
                        // at question 1 and shows the points earned in the level.
                        PayCoinUsed = 0;
                        LblLvLTim.Text = Resx.Lang.Strings.Level + " " + CurLvl.ToString() + " " + Resx.Lang.Strings.Accomplished;

                        AnsResImg.IsVisible = false;
                        LblMsg.IsVisible = true;
                        FFLblMsg.IsVisible = true;

                        LblMsg.Text = Resx.Lang.Strings.YouErned + " " + ErnScr.ToString() + " " + Resx.Lang.Strings.Points;
                        LblMsg.TextColor = Color.FromHex("#7030A0");
                        CurQsn = 1;
                        CurLvl++;
                        int MxScr = 0;

                        // Finds the LvLPnt of the level just finished as the cap for its points.
                        // CurLvl was already incremented, hence CurLvl - 1. If no row matches,
                        // MxScr stays 0.
                        for (int i = 0; i < GamLvlD.Count; i++)
                        {
                            if (CurLvl > App.CurApp.LstGamLvl)
                            {
                                if (GamLvlD[i].LvlNbr == (CurLvl - 1))
                                {
                                    MxScr = GamLvlD[i].LvLPnt;
                                    break;
                                }
                            }
                            else
                            {
                                if (GamLvlD[i].LvlNbr == (CurLvl - 1))
                                {
                                    MxScr = GamLvlD[i].LvLPnt;
                                    break;
                                }
                            }
                        }

                        // When a rewarded video is ready, the player is asked to watch it. On this
                        // path ErnScr is neither capped nor added to the user totals, Next is
                        // hidden and AlwCtu is false, so only the video button or Exit remain.
                        if (CrossMTAdmob.Current.IsRewardedVideoLoaded() == true)
                        {

                            LblMsg.Text = LblMsg.Text + "\n" + Resx.Lang.Strings.WatchtoSave;
                            MstWtch = true;
                            BtnNxt.IsVisible = false;


                            AlwCtu = false;
                            if (App.Lang == Language.AR)
                            {
                                BtnDS.Source = "B_WatchVideoA.png";

                            }
                            else
                            {
                                BtnDS.Source = "B_WatchVideo.png";
                            }

                            BtnDS.IsVisible = true;

                        }
                        else
                        {
                            // Caps the level's points at that level's LvLPnt: earning 12 with a
                            // cap of 10 commits 10.
                            if (ErnScr > MxScr)
                            {
                                ErnScr = MxScr;
                            }



                            // The local totals are updated before the write. NewErnScr keeps the
                            // amount so that the else branch below can subtract exactly what was
                            // added if the write fails.
                            App.CurUsr.GamPnt = App.CurUsr.GamPnt + ErnScr;
                            App.CurUsr.GamPntErn = App.CurUsr.GamPntErn + ErnScr;
                            App.CUL.GamPntL = App.CUL.GamPntL + ErnScr;

                            NewErnScr = ErnScr;
                            App.TotErnPnt = App.TotErnPnt + ErnScr;
                            ErnScr = 0;

                            // TotErnPnt sums the points committed since its last reset. Once it
                            // exceeds App.CurApp.ErnPntHr, LogTimeLmt moves LstRwd an hour ahead
                            // and clears the sum if the save works. It is not awaited, so its
                            // write runs alongside the rest of this method.
                            if (App.TotErnPnt > App.CurApp.ErnPntHr)
                            {

                                LogTimeLmt();
                            }



                            Helpers.FirebaseHelper FH = new Helpers.FirebaseHelper();
                            // UpdateUserGamPntCin reports whether the write succeeded; the score
                            // and coin labels are refreshed only on success.
                            if (await FH.UpdateUserGamPntCin(App.UID))
                            {
                                LblUsrScr.Text = App.CurUsr.GamPnt.ToString() + " " + Resx.Lang.Strings.Points;
                                LblUsrCin.Text = App.CurUsr.GamCin.ToString() + " " + Resx.Lang.Strings.Coin;
                            }
                            else
                            {
                                // Rolls back the four additions above so that the local values
                                // match what was stored.
                                App.CurUsr.GamPnt = App.CurUsr.GamPnt - NewErnScr;
                                App.CurUsr.GamPntErn = App.CurUsr.GamPntErn - NewErnScr;
                                App.CUL.GamPntL = App.CUL.GamPntL - NewErnScr;
                                App.TotErnPnt = App.TotErnPnt - NewErnScr;
                                await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
                            }

                            LoadReward_OnClicked(null, null);
                            // After a level AlwCtu is true, so Next continues into the next level.
                            // A ready interstitial is shown with Next hidden; otherwise Next is
                            // shown and LoadInterstitial_OnClicked is called.
                            if (CrossMTAdmob.Current.IsInterstitialLoaded() == true)
                            {

                                AlwCtu = true;
                                BtnNxt.IsVisible = false;
                                CrossMTAdmob.Current.ShowInterstitial();

                            }
                            else
                            {
                                AlwCtu = true;
                                BtnNxt.IsVisible = true;
                                LoadInterstitial_OnClicked(null, null);
                            }
                        }

                    }
                    else
                    {
                        // After a correct answer in the middle of a level, continuing is allowed
                        // straight away.
                        AlwCtu = true;
                        BtnNxt.IsVisible = true;
                    }

                }
                else
                {



                    if (App.Lang == Language.AR)
                    {
                        AnsResImg.Source = "WrongA.png";
                    }
                    else
                    {
                        AnsResImg.Source = "Wrong.png";
                    }
                    AnsResImg.IsVisible = true;

                    // The message label is hidden here, and the branches below may replace its
                    // text with the lost message.
                    LblMsg.Text = Resx.Lang.Strings.Worng_answer;
                    LblMsg.IsVisible = false;
                    FFLblMsg.IsVisible = false;

                    if (App.Lang == Language.AR)
                    {
                        // On a wrong answer Next shows a start-again image. Because AlwCtu is set
                        // false below, tapping it goes through BtnNxtclk to BtnExt and leaves to
                        // the games list.
                        BtnNxt.Source = "B_StartAgainA.png";

                    }
                    else
                    {
                        BtnNxt.Source = "B_StartAgain.png";
                    }
                    BtnNxt.IsVisible = true;

                    // abj is the number of seconds since App.CurUsr.LstRwd by the app's clock, and
                    // sec is what remains of App.CurApp.RewSec. For example, with RewSec 600 and
                    // LstRwd 200 seconds ago, sec is 400, so the video offer is skipped. A LstRwd
                    // set an hour ahead by LogTimeLmt makes abj negative and sec larger still.
                    var abj = (App.SDT.AddSeconds(App.ElpSec) - App.CurUsr.LstRwd).TotalSeconds;

                    double sec = App.CurApp.RewSec - abj;

                    AlwCtu = false;

                    // Inside the waiting period only a coin payment can offer a retry, and a
                    // player with no coins gets the lost message.
                    if (sec > 0)
                    {
                        if (App.CurUsr.GamCin > 0)
                        {
                            if (App.Lang == Language.AR)
                            {
                                PayCinBtn.Source = "B_PayCoinA.png";


                            }
                            else
                            {
                                PayCinBtn.Source = "B_PayCoin.png";
                            }
                            // Whether the pay-coin button appears depends on the level and on
                            // PayCoinUsed, which counts coin retries in the current level and is
                            // reset to 0 when a level ends. From level 100 up, two retries are
                            // allowed (PayCoinUsed 0 and 1).
                            if (CurLvl < 100)
                            {
                                if (PayCoinUsed < 0 - 1)
                                {
                                    PayCinBtn.IsVisible = true;
                                }
                                else
                                {
                                    LblMsg.Text = Resx.Lang.Strings.Worng_answer_you_lost;
                                }
                            }
                            else
                            {
                                if (PayCoinUsed < 2)
                                {
                                    PayCinBtn.IsVisible = true;
                                }
                                else
                                {
                                    LblMsg.Text = Resx.Lang.Strings.Worng_answer_you_lost;
                                }
                            }

                        }
                        else
                        {
                            LblMsg.Text = Resx.Lang.Strings.Worng_answer_you_lost;
                        }
                    }
                    else
                    {
                            // Past the waiting period, a ready rewarded video is offered, along
                            // with the coin button when the player has coins and the retry rules
                            // allow it. In this branch the message is not changed to the lost
                            // text.
                            if (CrossMTAdmob.Current.IsRewardedVideoLoaded() == true)
                        {
                            if (App.Lang == Language.AR)
                            {
                                BtnDS.Source = "B_WatchVideoA.png";

                            }
                            else
                            {
                                BtnDS.Source = "B_WatchVideo.png";
                            }

                            BtnDS.IsVisible = true;

                            if (App.CurUsr.GamCin > 0)
                            {

                                if (App.Lang == Language.AR)
                                {
                                    PayCinBtn.Source = "B_PayCoinA.png";


                                }
                                else
                                {
                                    PayCinBtn.Source = "B_PayCoin.png";
                                }

                                if (CurLvl < 100)
                                {
                                    if (PayCoinUsed < 0 - 1)
                                    {
                                        PayCinBtn.IsVisible = true;
                                    }
                                }
                                else
                                {
                                    if (PayCoinUsed < 2)
                                    {
                                        PayCinBtn.IsVisible = true;
                                    }
                                }
                            }
                        }
                        else
                        {

                            // With no video ready, the same coin rules as in the waiting-period
                            // branch apply, and LoadReward_OnClicked is then called with a null
                            // sender and null arguments.
                            if (App.CurUsr.GamCin > 0)
                            {
                                if (App.Lang == Language.AR)
                                {
                                    PayCinBtn.Source = "B_PayCoinA.png";


                                }
                                else
                                {
                                    PayCinBtn.Source = "B_PayCoin.png";
                                }
                                if (CurLvl < 100)
                                {
                                    if (PayCoinUsed < 0 - 1)
                                    {
                                        PayCinBtn.IsVisible = true;
                                    }
                                    else
                                    {
                                        LblMsg.Text = Resx.Lang.Strings.Worng_answer_you_lost;
                                    }
                                }
                                else
                                {
                                    if (PayCoinUsed < 2)
                                    {
                                        PayCinBtn.IsVisible = true;
                                    }
                                    else
                                    {
                                        LblMsg.Text = Resx.Lang.Strings.Worng_answer_you_lost;
                                    }
                                }

                            }
                            else
                            {
                                LblMsg.Text = Resx.Lang.Strings.Worng_answer_you_lost;
                            }

                            LoadReward_OnClicked(null, null);
                        }

                    }
                }





                Ans = -99;

                // The labels are refreshed on every scoring path, including after a rollback, so
                // they show the current local totals.
                LblUsrScr.Text = App.CurUsr.GamPnt.ToString() + " " + Resx.Lang.Strings.Points;
                LblUsrCin.Text = App.CurUsr.GamCin.ToString() + " " + Resx.Lang.Strings.Coin;

                // CurQsn has already been incremented after a correct answer or reset to 1 after a
                // level, so this names the next question to be asked; after a wrong answer it is
                // unchanged.
                LblAnsTyp.Text = Resx.Lang.Strings.Question + " " + CurQsn.ToString();

            }
            else if (Ans == -1)

            {
                // -1 skips scoring: the question view returns and a fresh item is loaded.
                AlwCtu = false;
                QsnStk.IsVisible = true;
                ResltStk.IsVisible = false;
                await GetNextItm();

            }

            return true;

        }

        /// <summary>
        /// Resets the run to level 1 and question 1 with no pending points, then replaces the
        /// detail page with the games list. The cast needs the main page to be a MasterDetailPage;
        /// otherwise it throws InvalidCastException. BtnNxtclk also lands here whenever AlwCtu is
        /// false.
        /// </summary>
        private async void BtnExt(System.Object sender, EventArgs e)
        {
            CurQsn = 1;
            CurLvl = 1;
            ErnScr = 0;
            ((MasterDetailPage)Application.Current.MainPage).Detail = new NavigationPage(new GamesPage())
            {
                BarBackgroundColor = App.barclor
            };


        }

        /// <summary>
        /// Charges App.GamCinPly coins for a retry. On success AlwCtu is set true, and BtnNxtclk
        /// loads a new item for the same CurQsn, since a wrong answer never advances it. On failure
        /// the local balances are restored, the button is shown again and an alert appears.
        /// </summary>
        private async void BtnPayCoinClk(System.Object sender, EventArgs e)
        {
            Helpers.FirebaseHelper FH = new Helpers.FirebaseHelper();
            // The button is hidden before the awaited write, so it cannot be tapped again while
            // the write is pending.
            PayCinBtn.IsVisible = false;
            App.CurUsr.GamCin = App.CurUsr.GamCin - App.GamCinPly;
            App.CurUsr.GamCinUsd = App.CurUsr.GamCinUsd + App.GamCinPly;
            App.CUL.GamCinL = App.CUL.GamCinL - App.GamCinPly;
            if (await FH.UpdateUserGamPntCin(App.UID))
            {
                LblUsrCin.Text = App.CurUsr.GamCin.ToString() + " " + Resx.Lang.Strings.Coin;
                AlwCtu = true;
                PayCoinUsed++;
                BtnNxtclk(sender, e);

            }
            else
            {
                App.CurUsr.GamCin = App.CurUsr.GamCin + App.GamCinPly;
                App.CurUsr.GamCinUsd = App.CurUsr.GamCinUsd - App.GamCinPly;
                App.CUL.GamCinL = App.CUL.GamCinL + App.GamCinPly;
                PayCinBtn.IsVisible = true;
                await DisplayAlert(Resx.Lang.Strings.Error, Resx.Lang.Strings.ConPrb, Resx.Lang.Strings.OK);
            }
        }

        /// <summary>
        /// Handles the Next button and is also called after a coin payment. With AlwCtu false it
        /// leaves through BtnExt; otherwise it loads the next item.
        /// </summary>
        private async void BtnNxtclk(System.Object sender, EventArgs e)
        {

            if (!AlwCtu)
            {
                BtnExt(sender, e);
                return;
            }


            await GetNextItm();
        }

        /// <summary>
        /// Prepares the question view for CurLvl and CurQsn. Levels past App.CurApp.LstGamLvl wrap
        /// to 1, and j becomes the level's LvLPnt (0 if the level is absent) for the level label.
        /// The GamLvlD row for this level and question picks the pool (QsnDef 1, 2 or 3) the item
        /// is drawn from. If no row matches, or QsnDef has another value, cgi keeps the previous
        /// item. Always returns true.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> GetNextItm()
        {
            QsnImgTim = 0;
            RewStart = 0;
            int j = 0;
            if (CurLvl > App.CurApp.LstGamLvl)
            {
                CurLvl = 1;
            }
            for (int i = 0; i < GamLvlD.Count; i++)
            {

                if (GamLvlD[i].LvlNbr == (CurLvl))
                {
                    j = GamLvlD[i].LvLPnt;
                    break;
                }

            }
            LblUsrScr.Text = App.CurUsr.GamPnt.ToString() + " " + Resx.Lang.Strings.Points;
            LblUsrCin.Text = App.CurUsr.GamCin.ToString() + " " + Resx.Lang.Strings.Coin;
            // For example, level 2 with Lvl1Q 3 and LvLPnt 50 reads as level 2, answer 5 questions
            // and win 50 points.
            LblLvLTim.Text = Resx.Lang.Strings.Level + " " + CurLvl.ToString() + "\n" + Resx.Lang.Strings.Answer + "  " + (CurLvl + App.Lvl1Q).ToString() + "  " + Resx.Lang.Strings.QsnAndWin + "  " + j.ToString() + " " + Resx.Lang.Strings.Points;
            LblAnsTyp.Text = Resx.Lang.Strings.Question + " " + CurQsn.ToString();
            LblUsrScr.Text = App.CurUsr.GamPnt.ToString() + " " + Resx.Lang.Strings.Points;
            QsnStk.IsVisible = true;
            ResltStk.IsVisible = false;

            Random rd = new Random();
            for (int i = 0; i < GamLvlD.Count; i++)
            {

                if (GamLvlD[i].LvlNbr == (CurLvl) && GamLvlD[i].QsnNbr == (CurQsn))
                {


                    int K = GamLvlD[i].QsnDef;

                    switch (K)
                    {
                        case 1:
                            // Next(1, Count + 1) gives 1..Count, so subtracting 1 gives an index
                            // from 0 to Count-1. An empty pool gives index 0, and the indexer
                            // throws.
                            int tmpCnt1 = rd.Next(1, GamLstD1.Count + 1);
                            cgi = GamLstD1[tmpCnt1 - 1];
                            break;
                        case 2:
                            int tmpCnt2 = rd.Next(1, GamLstD2.Count + 1);
                            cgi = GamLstD2[tmpCnt2 - 1];
                            break;
                        case 3:
                            int tmpCnt3 = rd.Next(1, GamLstD3.Count + 1);
                            cgi = GamLstD3[tmpCnt3 - 1];
                            break;
                    }
                    break;


                }

            }
            {
                // A new timer is built for each item with a one-second tick. It is enabled and
                // then stopped at once, so the countdown begins only when _startTime is set below
                // or when the question image finishes loading. _shotClock holds the item's time
                // limit in seconds.
                _timer = new System.Timers.Timer();
                _timer.Interval = 1000; // 1000 ms is one second
                _shotClock = cgi.ItmTim;
                _timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
                _timer.Enabled = true; // Enable it
                _timer.Stop();

                // Every question and answer control is hidden first, and the ItmTyp branch then
                // shows only the set its layout needs, so nothing from the previous item stays
                // visible.
                TxtQsnStk.IsVisible = false;

                QsnImg.IsVisible = false;
                QsnImgTxt.IsVisible = false;
                LblQsTxt.IsVisible = false;

                FLblAns1.IsVisible = false;
                FLblAns2.IsVisible = false;
                FLblAns3.IsVisible = false;
                FLblAns4.IsVisible = false;


                LblAns1.IsVisible = false;
                LblAns2.IsVisible = false;
                LblAns3.IsVisible = false;
                LblAns4.IsVisible = false;
                ImgAns1.IsVisible = false;
                ImgAns2.IsVisible = false;
                ImgAns3.IsVisible = false;
                ImgAns4.IsVisible = false;
                BtnAns1.IsVisible = false;
                BtnAns2.IsVisible = false;
                BtnAns3.IsVisible = false;
                BtnAns4.IsVisible = false;


                AnsTxtEnt.IsVisible = false;
                AnsTxtInput.IsVisible = false;
                BtnTxtAns.IsVisible = false;


                // Types 1 and 4 show a question image with four text answers.
                if (cgi.ItmTyp == 1 || cgi.ItmTyp == 4)
                {
                    QsnImg.Source = cgi.ItmQsnLnk;
                    QsnImg.Source = cgi.ItmQsnLnk;
                    QsnImg.IsVisible = true;
                    QsnImgTxt.IsVisible = false;
                    LblQsTxt.IsVisible = false;

                    FLblAns1.IsVisible = true;
                    FLblAns2.IsVisible = true;
                    FLblAns3.IsVisible = true;
                    FLblAns4.IsVisible = true;


                    LblAns1.IsVisible = true;
                    LblAns2.IsVisible = true;
                    LblAns3.IsVisible = true;
                    LblAns4.IsVisible = true;
                    BtnAns1.IsVisible = true;
                    BtnAns2.IsVisible = true;
                    BtnAns3.IsVisible = true;
                    BtnAns4.IsVisible = true;
                    LblAns1.Text = cgi.ItmaAns1;
                    LblAns2.Text = cgi.ItmaAns2;
                    LblAns3.Text = cgi.ItmaAns3;
                    LblAns4.Text = cgi.ItmaAns4;
                }
                else if (cgi.ItmTyp == 2 || cgi.ItmTyp == 5)
                {
                    // Types 2 and 5 show a question image with four image answers; each answer's
                    // URL is App.GamImgUrl followed by the answer value.
                    QsnImg.Source = cgi.ItmQsnLnk;
                    QsnImg.Source = cgi.ItmQsnLnk;

                    QsnImg.IsVisible = true;
                    QsnImgTxt.IsVisible = false;
                    LblQsTxt.IsVisible = false;

                    FLblAns1.IsVisible = true;
                    FLblAns2.IsVisible = true;
                    FLblAns3.IsVisible = true;
                    FLblAns4.IsVisible = true;


                    ImgAns1.IsVisible = true;
                    ImgAns2.IsVisible = true;
                    ImgAns3.IsVisible = true;
                    ImgAns4.IsVisible = true;
                    BtnAns1.IsVisible = true;
                    BtnAns2.IsVisible = true;
                    BtnAns3.IsVisible = true;
                    BtnAns4.IsVisible = true;

                    ImgAns1.Source = App.GamImgUrl + cgi.ItmaAns1;
                    ImgAns2.Source = App.GamImgUrl + cgi.ItmaAns2;
                    ImgAns3.Source = App.GamImgUrl + cgi.ItmaAns3;
                    ImgAns4.Source = App.GamImgUrl + cgi.ItmaAns4;
                }

                else if (cgi.ItmTyp == 7)
                {
                    // Type 7 shows the question text over the ImgQsnBG background with four text
                    // answers. This background comes from App.CurApp.GamImgUrl, not App.GamImgUrl.
                    QsnImgTxt.Source = App.CurApp.GamImgUrl + ImgQsnBG;

                    QsnImg.IsVisible = false;
                    QsnImgTxt.IsVisible = true;
                    LblQsTxt.IsVisible = true;

                    FLblAns1.IsVisible = true;
                    FLblAns2.IsVisible = true;
                    FLblAns3.IsVisible = true;
                    FLblAns4.IsVisible = true;


                    LblAns1.IsVisible = true;
                    LblAns2.IsVisible = true;
                    LblAns3.IsVisible = true;
                    LblAns4.IsVisible = true;
                    BtnAns1.IsVisible = true;
                    BtnAns2.IsVisible = true;
                    BtnAns3.IsVisible = true;
                    BtnAns4.IsVisible = true;
                    LblAns1.Text = cgi.ItmaAns1;
                    LblAns2.Text = cgi.ItmaAns2;
                    LblAns3.Text = cgi.ItmaAns3;
                    LblAns4.Text = cgi.ItmaAns4;
                    LblQsTxt.Text = cgi.ItmQsnTxt;


                }

                else if (cgi.ItmTyp == 6)
                {
                    // Type 6 shows a question image with a typed answer and clears any earlier
                    // input.
                    QsnImg.Source = cgi.ItmQsnLnk;
                    AnsTxtInput.Text = "";
                    TxtQsnStk.IsVisible = true;
                    QsnImg.IsVisible = true;


                    BtnTxtAns.IsVisible = true;
                    AnsTxtEnt.IsVisible = true;
                    AnsTxtInput.IsVisible = true;

                }

                else if (cgi.ItmTyp == 3)
                {
                    // Type 3 shows the question text over the background image with a typed
                    // answer.
                    LblQsTxt.Text = cgi.ItmQsnTxt;
                    QsnImgTxt.Source = App.CurApp.GamImgUrl + ImgQsnBG;

                    AnsTxtInput.Text = "";

                    TxtQsnStk.IsVisible = true;


                    QsnImgTxt.IsVisible = true;
                    LblQsTxt.IsVisible = true;


                    BtnTxtAns.IsVisible = true;
                    AnsTxtEnt.IsVisible = true;
                    AnsTxtInput.IsVisible = true;
                }

                // QsnStk was made visible earlier in this method, so the countdown starts here
                // from the current app time.
                if (QsnStk.IsVisible == true)
                {
                    _timer.Stop();
                    _startTime = App.SDT.AddSeconds(App.ElpSec);

                    _timer.Start();
                }
            }
            return true;
        }

        /// <summary>
        /// When an image finishes loading while the image question is on screen, the countdown
        /// restarts from the current time, so the time spent loading the image is not counted
        /// against the player.
        /// </summary>
        private void ImageFF_Finish(object sender, FFImageLoading.Forms.CachedImageEvents.FinishEventArgs e)
        {

            if (QsnStk.IsVisible == true && QsnImg.IsVisible == true)
            {
                _timer.Stop();
                _startTime = App.SDT.AddSeconds(App.ElpSec);

                _timer.Start();
            }



        }

        /// <summary>
        /// Elapsed runs on a thread-pool thread, so the work is marshalled to the UI thread before
        /// any label is touched. The time left is _shotClock minus the seconds since _startTime.
        /// For example, with 20 and 7.4 seconds elapsed, secdif is 12.6 and the label shows 12.
        /// </summary>
        private void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)

        {


            Device.BeginInvokeOnMainThread(() =>
            {
                double elapsed = (App.SDT.AddSeconds(App.ElpSec) - _startTime).TotalSeconds;



                double secdif = _shotClock - elapsed;

                if (secdif > 0)
                {
                    LblAnsTim.Text = Resx.Lang.Strings.Time + " " + Math.Floor(secdif).ToString();

                }
                else
                {
                    // Time is up. A typed answer is submitted as its number, or as -9 if it does
                    // not parse, and every other case submits -9, which goes through the normal
                    // comparison. GetAnsRes is not awaited; it disables and disposes the timer
                    // first.
                    LblAnsTim.Text = Resx.Lang.Strings.Time + " 0";

                    if (AnsTxtInput.IsVisible == true && QsnStk.IsVisible == true)
                    {
                        if (AnsTxtInput.Text.Length > 0)
                        {

                            GetAnsRes(int.TryParse(AnsTxtInput.Text, out int ans) ? ans : -9);

                        }
                        else
                        {
                            GetAnsRes(-9);
                        }
                    }
                    else
                    {
                        GetAnsRes(-9);
                    }
                }
            });
        }

        private async void BtnDClk(System.Object sender, EventArgs e)
        {
            // Works as a backspace: it drops the last character and leaves empty input as it is.
            if (AnsTxtInput.Text.Length > 0)
            {
                AnsTxtInput.Text = AnsTxtInput.Text.Substring(0, AnsTxtInput.Text.Length - 1);
            }
        }

        private async void BtnNClk(System.Object sender, EventArgs e)
        {
            // Appends the tapped ImageButton's CommandParameter; a null parameter appends nothing.
            AnsTxtInput.Text = AnsTxtInput.Text + ((ImageButton)sender).CommandParameter;
        }

        /// <summary>
        /// Submits the typed text. Empty input is ignored, and text that does not parse as an int,
        /// such as letters or a value outside the int range, is sent as -9.
        /// </summary>
        private async void BtnTxtAnsClk(System.Object sender, EventArgs e)
        {
            if (AnsTxtInput.Text.Length > 0)
            {
                await GetAnsRes(int.TryParse(AnsTxtInput.Text, out int ans) ? ans : -9);
            }
        }

        /// <summary>
        /// Option buttons 1–4 pass their position, which GetAnsRes compares with ItmAns as a
        /// string.
        /// </summary>
        private async void BtnClc1(System.Object sender, EventArgs e)
        {
            await GetAnsRes(1);
        }

        private async void BtnClc2(System.Object sender, EventArgs e)
        {
            await GetAnsRes(2);
        }

        private async void BtnClc3(System.Object sender, EventArgs e)
        {
            await GetAnsRes(3);

        }
        private async void BtnClc4(System.Object sender, EventArgs e)
        {
            await GetAnsRes(4);

        }
        private async void BtnDSclk(System.Object sender, EventArgs e)
        {
            // Hides the video button, then shows the rewarded video if it is loaded; otherwise it
            // calls LoadReward_OnClicked with this sender and these arguments.
            BtnDS.IsVisible = false;
            if (CrossMTAdmob.Current.IsRewardedVideoLoaded() == true)
            {
                CrossMTAdmob.Current.ShowRewardedVideo();

            }
            else
            {
                LoadReward_OnClicked(sender, e);
            }

        }

        /// <summary>
        /// Writes App.CurUsr.LstRwd as text to the user field named by fldnam through
        /// FirebaseHelper.UpdateUser. The method is async void, so callers cannot await it, and the
        /// result of the write is ignored.
        /// </summary>
        private async void LogTime(string fldnam)
        {

            Helpers.FirebaseHelper FH = new Helpers.FirebaseHelper();

            string newtim;
            newtim = App.CurUsr.LstRwd.ToString();

            await FH.UpdateUser(App.UID, fldnam, newtim);

        }

        /// <summary>
        /// Sets LstRwd to one hour past the current app time and saves it as the LstRwd field.
        /// TotErnPnt is reset to 0 only when the save succeeds, so after a failed save the hourly
        /// sum triggers this call again at the next commit. The new LstRwd also makes sec in
        /// GetAnsRes larger, which delays the video offer after a wrong answer.
        /// </summary>
        private async void LogTimeLmt()
        {

            Helpers.FirebaseHelper FH = new Helpers.FirebaseHelper();

            string newtim;
            App.CurUsr.LstRwd = App.SDT.AddSeconds(App.ElpSec).AddHours(1);
            newtim = App.CurUsr.LstRwd.ToString();

            if (await FH.UpdateUser(App.UID, "LstRwd", newtim))
            {
                App.TotErnPnt = 0;
            }


        }
    }
}
