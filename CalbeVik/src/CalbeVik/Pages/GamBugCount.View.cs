/*
 * Builds the game page in code: coin and point counters, a game area, a hidden keypad and a hidden
 * result area that share grid row 6, and a banner ad whose height depends on device type.
 */
using CalbeVik.Models;
using CalbeVik.ViewModel;
using MarcTron.Plugin.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    public partial class GamBugCount : ContentPage
    {
        // The controls that InitializeComponent builds.
        StackLayout PlyStk, GamBtnStk, TxtQsnStk, ResltStk;
        Grid PlyGrd, GameGrid;
        Label LblUsrCin, LblUsrCinLbl, LblUsrPnt, LblUsrPntLbl, LblUsrScr, LblUsrScrLbl, LblLvLMsg, LblLvLTim, LblMsg, AnsTxtInput;
        ImageButton HowToPly, B0, B1, B2, B3, B4, B5, B6, B7, B8, B9, BC, BtnTxtAns, AnsResImg, BtnDS, BtnNxt, ExtBtn;
        Frame AnsTxtEnt, FFLblMsg;
        MTAdView myAds;

        /// <summary>
        /// Name registers each control in the page's name scope so it can be found by name, and
        /// sets StyleId only if none is already set.
        /// </summary>
        private void InitializeComponent()
        {
            Color gold = Color.FromHex("#FFC000");
            Color purple = Color.FromHex("#7030A0");

            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);

            void Name(Element element, string name)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            Label CreateCounterLabel(int row, TextAlignment verticalAlignment)
            {
                var label = new Label
                {
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = verticalAlignment,
                    Text = "Coins",
                    TextColor = gold,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                return label;
            }

            Frame CreateCounterFrame(int column, Label top, Label bottom)
            {
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.Children.Add(top);
                grid.Children.Add(bottom);

                var frame = new Frame
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BorderColor = gold,
                    CornerRadius = 10,
                    Padding = new Thickness(0),
                    Margin = new Thickness(1),
                    BackgroundColor = purple,
                    HasShadow = true,
                    Content = grid
                };
                Grid.SetRow(frame, 0);
                Grid.SetColumn(frame, column);
                return frame;
            }

            Label CreateInfoLabel(int row)
            {
                var label = new Label
                {
                    Padding = new Thickness(1),
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "Points",
                    TextColor = gold,
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                Grid.SetColumnSpan(label, 2);
                return label;
            }

            Frame CreateInfoFrame(int row, Label content)
            {
                var frame = new Frame
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BorderColor = gold,
                    CornerRadius = 10,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 0, 0, 2),
                    BackgroundColor = purple,
                    HasShadow = false,
                    Content = content
                };
                Grid.SetRow(frame, row);
                Grid.SetColumn(frame, 0);
                Grid.SetColumnSpan(frame, 3);
                return frame;
            }

            ImageButton CreateResultButton(EventHandler clicked)
            {
                var button = new ImageButton
                {
                    BackgroundColor = Color.Transparent,
                    Aspect = Aspect.AspectFill,
                    WidthRequest = 220,
                    IsVisible = false,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                button.Clicked += clicked;
                return button;
            }

            BackgroundColor = Color.FromHex("#E6E0EC");

            var root = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5)
            };

            PlyStk = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Name(PlyStk, "PlyStk");

            PlyGrd = new Grid
            {
                Padding = new Thickness(1, 1, 1, 1),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                RowSpacing = 2,
                ColumnSpacing = 2
            };
            Name(PlyGrd, "PlyGrd");
            PlyGrd.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            PlyGrd.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            PlyGrd.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            foreach (double height in new double[] { 42, 2, 28, 2, 28, 2, 300, 30, 50 })
                PlyGrd.RowDefinitions.Add(new RowDefinition { Height = new GridLength(height) });

            // Coins counter
            LblUsrCin = CreateCounterLabel(0, TextAlignment.End);
            Name(LblUsrCin, "LblUsrCin");
            LblUsrCinLbl = CreateCounterLabel(1, TextAlignment.Start);
            Name(LblUsrCinLbl, "LblUsrCinLbl");
            PlyGrd.Children.Add(CreateCounterFrame(0, LblUsrCin, LblUsrCinLbl));

            // Points counter
            LblUsrPnt = CreateCounterLabel(0, TextAlignment.End);
            Name(LblUsrPnt, "LblUsrPnt");
            LblUsrPntLbl = CreateCounterLabel(1, TextAlignment.Start);
            Name(LblUsrPntLbl, "LblUsrPntLbl");
            PlyGrd.Children.Add(CreateCounterFrame(2, LblUsrPnt, LblUsrPntLbl));

            HowToPly = new ImageButton
            {
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Name(HowToPly, "HowToPly");
            Grid.SetRow(HowToPly, 0);
            Grid.SetColumn(HowToPly, 1);
            HowToPly.Clicked += HowToPlyClk;
            PlyGrd.Children.Add(HowToPly);

            // Score counter, hidden
            LblUsrScr = CreateCounterLabel(0, TextAlignment.End);
            LblUsrScr.IsVisible = false;
            Name(LblUsrScr, "LblUsrScr");
            LblUsrScrLbl = CreateCounterLabel(1, TextAlignment.Start);
            LblUsrScrLbl.IsVisible = false;
            Name(LblUsrScrLbl, "LblUsrScrLbl");
            Frame scoreFrame = CreateCounterFrame(1, LblUsrScr, LblUsrScrLbl);
            scoreFrame.IsVisible = false;
            PlyGrd.Children.Add(scoreFrame);

            LblLvLMsg = CreateInfoLabel(2);
            Name(LblLvLMsg, "LblLvLMsg");
            PlyGrd.Children.Add(CreateInfoFrame(2, LblLvLMsg));

            LblLvLTim = CreateInfoLabel(4);
            Name(LblLvLTim, "LblLvLTim");
            PlyGrd.Children.Add(CreateInfoFrame(4, LblLvLTim));

            // Game area
            GamBtnStk = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Name(GamBtnStk, "GamBtnStk");
            Grid.SetRow(GamBtnStk, 6);
            Grid.SetColumn(GamBtnStk, 0);
            Grid.SetColumnSpan(GamBtnStk, 3);

            GameGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            Name(GameGrid, "GameGrid");
            Grid.SetRow(GameGrid, 6);
            Grid.SetColumn(GameGrid, 0);
            Grid.SetColumnSpan(GameGrid, 3);
            GamBtnStk.Children.Add(GameGrid);
            PlyGrd.Children.Add(GamBtnStk);

            // Answer keypad
            TxtQsnStk = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            Name(TxtQsnStk, "TxtQsnStk");
            Grid.SetRow(TxtQsnStk, 6);
            Grid.SetColumn(TxtQsnStk, 0);
            Grid.SetColumnSpan(TxtQsnStk, 3);

            var keyGrid = new Grid { Padding = new Thickness(0) };
            Grid.SetRow(keyGrid, 6);
            Grid.SetColumn(keyGrid, 0);
            Grid.SetColumnSpan(keyGrid, 3);
            for (int column = 0; column < 6; column++)
                keyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row < 3; row++)
                keyGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(33) });

            AnsTxtInput = new Label
            {
                HeightRequest = 36,
                WidthRequest = 326,
                Padding = new Thickness(2, 2),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                TextColor = purple,
                Margin = new Thickness(2, 2),
                BackgroundColor = Color.Transparent,
                IsVisible = false
            };
            Name(AnsTxtInput, "AnsTxtInput");
            Grid.SetRow(AnsTxtInput, 0);
            Grid.SetColumn(AnsTxtInput, 0);
            Grid.SetColumnSpan(AnsTxtInput, 5);
            Grid.SetRowSpan(AnsTxtInput, 2);

            AnsTxtEnt = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 40,
                WidthRequest = 330,
                BorderColor = purple,
                CornerRadius = 10,
                Padding = new Thickness(0),
                IsVisible = false,
                BackgroundColor = Color.White,
                HasShadow = true,
                Content = AnsTxtInput
            };
            Name(AnsTxtEnt, "AnsTxtEnt");
            Grid.SetRow(AnsTxtEnt, 0);
            Grid.SetColumn(AnsTxtEnt, 0);
            Grid.SetColumnSpan(AnsTxtEnt, 5);
            keyGrid.Children.Add(AnsTxtEnt);

            ImageButton CreateKey(string name, int row, int column, string source, string parameter, EventHandler clicked)
            {
                var button = new ImageButton
                {
                    Source = source,
                    Margin = new Thickness(3, 1),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BorderWidth = 0,
                    BackgroundColor = Color.Transparent
                };
                if (parameter != null)
                    button.CommandParameter = parameter;
                button.Clicked += clicked;
                Name(button, name);
                Grid.SetRow(button, row);
                Grid.SetColumn(button, column);
                keyGrid.Children.Add(button);
                return button;
            }

            B1 = CreateKey("B1", 1, 0, "B_1", "1", BtnNClk);
            B2 = CreateKey("B2", 1, 1, "B_2", "2", BtnNClk);
            B3 = CreateKey("B3", 1, 2, "B_3", "3", BtnNClk);
            B4 = CreateKey("B4", 1, 3, "B_4", "4", BtnNClk);
            B5 = CreateKey("B5", 1, 4, "B_5", "5", BtnNClk);
            BC = CreateKey("BC", 1, 5, "B_Del", null, BtnDClk);
            B6 = CreateKey("B6", 2, 0, "B_6", "6", BtnNClk);
            B7 = CreateKey("B7", 2, 1, "B_7", "7", BtnNClk);
            B8 = CreateKey("B8", 2, 2, "B_8", "8", BtnNClk);
            B9 = CreateKey("B9", 2, 3, "B_9", "9", BtnNClk);
            B0 = CreateKey("B0", 2, 4, "B_0", "0", BtnNClk);
            BtnTxtAns = CreateKey("BtnTxtAns", 2, 5, "B_Ok", null, BtnTxtAnsClk);

            TxtQsnStk.Children.Add(keyGrid);
            PlyGrd.Children.Add(TxtQsnStk);

            // Result area
            ResltStk = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };
            Name(ResltStk, "ResltStk");
            Grid.SetRow(ResltStk, 6);
            Grid.SetColumn(ResltStk, 0);
            Grid.SetColumnSpan(ResltStk, 3);

            AnsResImg = new ImageButton
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 160,
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };
            Name(AnsResImg, "AnsResImg");
            ResltStk.Children.Add(AnsResImg);

            LblMsg = new Label
            {
                TextColor = purple,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Name(LblMsg, "LblMsg");

            FFLblMsg = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 80,
                BorderColor = gold,
                CornerRadius = 10,
                Padding = new Thickness(0),
                Margin = new Thickness(2, 25),
                BackgroundColor = gold,
                HasShadow = false,
                Content = LblMsg
            };
            Name(FFLblMsg, "FFLblMsg");
            Grid.SetRow(FFLblMsg, 2);
            Grid.SetColumn(FFLblMsg, 0);
            Grid.SetColumnSpan(FFLblMsg, 2);
            ResltStk.Children.Add(FFLblMsg);

            BtnDS = CreateResultButton(BtnDSclk);
            Name(BtnDS, "BtnDS");
            ResltStk.Children.Add(BtnDS);

            BtnNxt = CreateResultButton(BtnNxtclk);
            Name(BtnNxt, "BtnNxt");
            ResltStk.Children.Add(BtnNxt);

            ExtBtn = CreateResultButton(BtnExt);
            Name(ExtBtn, "ExtBtn");
            ResltStk.Children.Add(ExtBtn);

            PlyGrd.Children.Add(ResltStk);
            PlyStk.Children.Add(PlyGrd);
            root.Children.Add(PlyStk);

            // Banner ad
            var adStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 0)
            };

            myAds = new MTAdView
            {
                IsVisible = true,
                PersonalizedAds = true,
                AdsId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX",
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Name(myAds, "myAds");
            if (Device.Idiom == TargetIdiom.Phone)
                myAds.HeightRequest = 50;
            else if (Device.Idiom == TargetIdiom.Tablet || Device.Idiom == TargetIdiom.Desktop)
                myAds.HeightRequest = 90;
            adStack.Children.Add(myAds);
            root.Children.Add(adStack);

            Content = root;
        }
    }
}
