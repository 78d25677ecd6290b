using Xamarin.Forms;

namespace CalbeVik.Pages
{
    public partial class AppMonitor
    {
        private sealed partial class UserCellTemplate
        {
            internal AppMonitor root;
            private static readonly Color PurpleText = Color.FromRgb(112, 48, 160);

            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    Padding = new Thickness(0),
                    ColumnSpacing = 1,
                    RowSpacing = 1,
                    Margin = new Thickness(3)
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                for (int row = 0; row < 11; row++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
                }

                AddLabel(grid, "UsrUidLbl", "Uid", PurpleText, 0, 0, 2);
                AddLabel(grid, "UsrNamLbl", "Nam", PurpleText, 1, 0, 2);
                AddLabel(grid, "UsrDsp1Lbl", "UsrDsp1", Color.Red, 2, 0, 1);
                AddLabel(grid, "UsrDsp2Lbl", "UsrDsp2", Color.Red, 2, 1, 1);
                AddLabel(grid, "UsrDsp3Lbl", "UsrDsp3", Color.Red, 3, 0, 1);
                AddLabel(grid, "UsrDsp4Lbl", "UsrDsp4", Color.Red, 3, 1, 1);
                AddLabel(grid, "UsrDsp5Lbl", "UsrDsp5", Color.Red, 4, 0, 1);
                AddLabel(grid, "UsrDsp6Lbl", "UsrDsp6", Color.Red, 4, 1, 1);
                AddLabel(grid, "UsrPntLbl", "UsrDsp7", PurpleText, 5, 1, 1);
                AddLabel(grid, "UsrCinLbl", "GamCinL", Color.Blue, 5, 0, 1);
                AddLabel(grid, "UsrNonLbl", "GamPntL", Color.Blue, 6, 0, 1);
                AddLabel(grid, "UsrWadbl", "WtcAdsL", Color.Blue, 6, 1, 1);
                AddLabel(grid, "OSVerLbl", "OSVer", PurpleText, 7, 0, 1);

                var giftButton = CreateButton("BtnGift", 7, 1);
                giftButton.Text = "Add Gift";
                giftButton.Clicked += root.BtnGiftClk;
                grid.Children.Add(giftButton);

                AddLabel(grid, "LstLogLbl", "UsrDsp8", Color.Red, 8, 0, 2);
                AddLabel(grid, "LstMacLbl", "MacAdd", Color.Red, 9, 0, 2);
                AddLabel(grid, "LblDsp9", "UsrDsp9", Color.Blue, 10, 0, 1);

                var lockButton = CreateButton("BtnLock", 10, 1);
                lockButton.SetBinding(Button.TextProperty, "UsrDsp10");
                lockButton.Clicked += root.BtnLockClk;
                grid.Children.Add(lockButton);

                return new ViewCell { View = grid };
            }

            private static void AddLabel(Grid grid, string styleId, string path, Color textColor, int row, int column, int columnSpan)
            {
                var label = new Label
                {
                    StyleId = styleId,
                    TextColor = textColor,
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                if (columnSpan > 1)
                {
                    Grid.SetColumnSpan(label, columnSpan);
                }
                label.SetBinding(Label.TextProperty, path);
                grid.Children.Add(label);
            }

            private static Button CreateButton(string styleId, int row, int column)
            {
                var button = new Button
                {
                    StyleId = styleId,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    FontSize = 12,
                    BackgroundColor = Color.Purple,
                    TextColor = Color.Gold,
                    BorderColor = Color.Gold,
                    CornerRadius = 5,
                    BorderWidth = 2,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0)
                };
                Grid.SetRow(button, row);
                Grid.SetColumn(button, column);
                button.SetBinding(Button.CommandParameterProperty, "Uid");
                return button;
            }
        }
    }
}
