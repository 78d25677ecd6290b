using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace CalbeVik.ViewModel
{
    // The Account page's view model: its link opens in the browser.
    public class GenViewModel
    {
        public ICommand HLClickCommand { get; } = new Command(url => Device.OpenUri(new Uri((string)url)));
    }
}
