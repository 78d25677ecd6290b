/*
 * Builds the game page in code, including header counters, result panel, question and answer
 * areas, digit keypad and banner ad.
 */
using CalbeVik.ViewModel;
using FFImageLoading;
using MarcTron.Plugin;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CalbeVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GamePlay : ContentPage
    {
        /// <summary>
        /// Result and question stacks overlap in header row 4, and ResltStk starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            var gold = Color.FromHex("#FFC000");
            var purple = Color.FromHex("#7030A0");
            var blue = Color.FromHex("#2104CC");

            void Place(View view, int row, int column, int columnSpan = 1, int rowSpan = 1)
            {
                Grid.SetRow(view, row);
                Grid.SetColumn(view, column);
                if (columnSpan > 1)
                    Grid.SetColumnSpan(view, columnSpan);
                if (rowSpan > 1)
                    Grid.SetRowSpan(view, rowSpan);
            }

            Frame CreateFrame(Color backgroundColor, float cornerRadius, Thickness margin, bool hasShadow, View content) => new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BorderColor = gold,
                CornerRadius = cornerRadius,
                Padding = new Thickness(0),
                Margin = margin,
                BackgroundColor = backgroundColor,
                HasShadow = hasShadow,
                Content = content
            };

            BackgroundColor = Color.FromHex("#E6E0EC");

            // Header: coins, points and level time
            var headerGrid = new Grid
            {
                Padding = new Thickness(2, 2, 2, 2),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = 35 },
                    new RowDefinition { Height = 1 },
                    new RowDefinition { Height = 66 },
                    new RowDefinition { Height = 1 },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            LblUsrCin = new Label
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = "Coins",
                TextColor = gold,
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            var coinsFrame = CreateFrame(purple, 5, new Thickness(0, 0, 0, 5), false, LblUsrCin);
            coinsFrame.HeightRequest = 33;
            Place(coinsFrame, 0, 0);
            headerGrid.Children.Add(coinsFrame);

            LblUsrScr = new Label
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = "Points",
                TextColor = gold,
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            var pointsFrame = CreateFrame(purple, 5, new Thickness(0, 0, 0, 5), false, LblUsrScr);
            pointsFrame.HeightRequest = 33;
            Place(pointsFrame, 0, 1);
            headerGrid.Children.Add(pointsFrame);

            LblLvLTim = new Label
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
            var timeFrame = CreateFrame(purple, 10, new Thickness(0, 0, 0, 2), false, LblLvLTim);
            Place(timeFrame, 2, 0, 2);
            headerGrid.Children.Add(timeFrame);

            // Result area
            ResltStk = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };
            Place(ResltStk, 4, 0, 2);

            AnsResImg = new ImageButton
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 160,
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };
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
            FFLblMsg = CreateFrame(gold, 10, new Thickness(2, 25), false, LblMsg);
            FFLblMsg.HeightRequest = 80;
            Place(FFLblMsg, 2, 0, 2);
            ResltStk.Children.Add(FFLblMsg);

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
                ResltStk.Children.Add(button);
                return button;
            }

            BtnDS = CreateResultButton(BtnDSclk);
            BtnNxt = CreateResultButton(BtnNxtclk);
            PayCinBtn = CreateResultButton(BtnPayCoinClk);
            ExtBtn = CreateResultButton(BtnExt);
            headerGrid.Children.Add(ResltStk);

            // Question area
            QsnStk = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Place(QsnStk, 4, 0, 2);

            var questionGrid = new Grid
            {
                Padding = new Thickness(2, 2, 2, 2),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = 30 },
                    new RowDefinition { Height = 1 },
                    new RowDefinition { Height = 180 },
                    new RowDefinition { Height = 34 },
                    new RowDefinition { Height = 34 },
                    new RowDefinition { Height = 34 },
                    new RowDefinition { Height = 34 }
                }
            };

            LblAnsTyp = new Label
            {
                Padding = new Thickness(1),
                TextColor = gold,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            var answerTypeFrame = CreateFrame(blue, 5, new Thickness(0, 0, 0, 0), false, LblAnsTyp);
            Place(answerTypeFrame, 0, 0);
            questionGrid.Children.Add(answerTypeFrame);

            LblAnsTim = new Label
            {
                Padding = new Thickness(1),
                TextColor = gold,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            var answerTimeFrame = CreateFrame(blue, 5, new Thickness(0, 0, 0, 0), false, LblAnsTim);
            Place(answerTimeFrame, 0, 1);
            questionGrid.Children.Add(answerTimeFrame);

            FFImageLoading.Forms.CachedImage CreateQuestionImage() => new FFImageLoading.Forms.CachedImage
            {
                IsVisible = false,
                LoadingPlaceholder = ImageSource.FromFile("ImgLoad.png"),
                ErrorPlaceholder = ImageSource.FromFile("ImgNotFound.png"),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TransformPlaceholders = true,
                Margin = new Thickness(10, 0),
                DownsampleHeight = 400
            };

            QsnImg = CreateQuestionImage();
            QsnImg.Finish += ImageFF_Finish;
            Place(QsnImg, 2, 0, 2);
            questionGrid.Children.Add(QsnImg);

            QsnImgTxt = CreateQuestionImage();
            Place(QsnImgTxt, 2, 0, 2);
            questionGrid.Children.Add(QsnImgTxt);

            LblQsTxt = new Label
            {
                IsVisible = false,
                Margin = new Thickness(25, 0),
                Text = "",
                TextColor = Color.Blue,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Place(LblQsTxt, 2, 0, 2);
            questionGrid.Children.Add(LblQsTxt);

            // Answer choices
            Label CreateAnswerLabel() => new Label
            {
                TextColor = gold,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            Frame CreateAnswerFrame(int row, Color backgroundColor, Label content)
            {
                var frame = CreateFrame(backgroundColor, 5, new Thickness(0, 0, 0, 5), true, content);
                frame.IsVisible = false;
                frame.HeightRequest = 34;
                Place(frame, row, 0, 2);
                questionGrid.Children.Add(frame);
                return frame;
            }

            LblAns1 = CreateAnswerLabel();
            FLblAns1 = CreateAnswerFrame(3, blue, LblAns1);
            LblAns2 = CreateAnswerLabel();
            FLblAns2 = CreateAnswerFrame(4, purple, LblAns2);
            LblAns3 = CreateAnswerLabel();
            FLblAns3 = CreateAnswerFrame(5, blue, LblAns3);
            LblAns4 = CreateAnswerLabel();
            FLblAns4 = CreateAnswerFrame(6, purple, LblAns4);

            // Typed answer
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
            Place(AnsTxtEnt, 3, 0, 2, 2);
            questionGrid.Children.Add(AnsTxtEnt);

            // Numeric keypad
            TxtQsnStk = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                IsVisible = false
            };
            Place(TxtQsnStk, 5, 0, 2, 2);

            var keypadGrid = new Grid
            {
                Padding = new Thickness(0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = 33 },
                    new RowDefinition { Height = 33 }
                }
            };
            Place(keypadGrid, 5, 0, 2, 2);

            ImageButton CreateKeyButton(string source, int row, int column, EventHandler clicked)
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
                button.Clicked += clicked;
                Place(button, row, column);
                keypadGrid.Children.Add(button);
                return button;
            }

            ImageButton CreateDigitButton(string digit, int row, int column)
            {
                var button = CreateKeyButton("B_" + digit, row, column, BtnNClk);
                button.CommandParameter = digit;
                return button;
            }

            B1 = CreateDigitButton("1", 0, 0);
            B2 = CreateDigitButton("2", 0, 1);
            B3 = CreateDigitButton("3", 0, 2);
            B4 = CreateDigitButton("4", 0, 3);
            B5 = CreateDigitButton("5", 0, 4);
            BC = CreateKeyButton("B_Del", 0, 5, BtnDClk);
            B6 = CreateDigitButton("6", 1, 0);
            B7 = CreateDigitButton("7", 1, 1);
            B8 = CreateDigitButton("8", 1, 2);
            B9 = CreateDigitButton("9", 1, 3);
            B0 = CreateDigitButton("0", 1, 4);
            BtnTxtAns = CreateKeyButton("B_Ok", 1, 5, BtnTxtAnsClk);

            TxtQsnStk.Children.Add(keypadGrid);
            questionGrid.Children.Add(TxtQsnStk);

            // Image answers with transparent tap buttons on top
            FFImageLoading.Forms.CachedImage CreateAnswerImage(int row)
            {
                var image = new FFImageLoading.Forms.CachedImage
                {
                    HeightRequest = 28,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    TransformPlaceholders = true,
                    Margin = new Thickness(0, 0),
                    DownsampleHeight = 400
                };
                Place(image, row, 0, 2);
                questionGrid.Children.Add(image);
                return image;
            }

            Button CreateAnswerButton(int row, EventHandler clicked)
            {
                var button = new Button
                {
                    Text = "",
                    TextColor = Color.Transparent,
                    Background = new SolidColorBrush(Color.Transparent),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                button.Clicked += clicked;
                Place(button, row, 0, 2);
                questionGrid.Children.Add(button);
                return button;
            }

            ImgAns1 = CreateAnswerImage(3);
            BtnAns1 = CreateAnswerButton(3, BtnClc1);
            ImgAns2 = CreateAnswerImage(4);
            BtnAns2 = CreateAnswerButton(4, BtnClc2);
            ImgAns3 = CreateAnswerImage(5);
            BtnAns3 = CreateAnswerButton(5, BtnClc3);
            ImgAns4 = CreateAnswerImage(6);
            BtnAns4 = CreateAnswerButton(6, BtnClc4);

            QsnStk.Children.Add(questionGrid);
            headerGrid.Children.Add(QsnStk);

            var topStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            topStack.Children.Add(headerGrid);

            // Banner ad
            var adStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 0)
            };

            myAds = new MarcTron.Plugin.Controls.MTAdView
            {
                IsVisible = true,
                PersonalizedAds = true,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
                myAds.AdsId = "ca-app-pub-0000000000000000/0000000000";
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone:
                    myAds.HeightRequest = 50;
                    break;
                case TargetIdiom.Tablet:
                case TargetIdiom.Desktop:
                    myAds.HeightRequest = 90;
                    break;
            }
            adStack.Children.Add(myAds);

            var mainStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5)
            };
            mainStack.Children.Add(topStack);
            mainStack.Children.Add(adStack);

            Content = mainStack;
        }
    }
}
