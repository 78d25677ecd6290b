// Stand-in for ZXing.Net.Mobile.Forms (not served here): the barcode image view. Its code is made with the real
// ZXing.Net package; the phone shows the barcode's format and value.
using Xamarin.Forms;
using ZXing;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public BarcodeFormat BarcodeFormat { get => Get<BarcodeFormat>(); set => Set(value); }
        public string BarcodeValue { get => Get<string>(); set { Set(value); Matrix = Encode(); } }
        public EncodingOptions BarcodeOptions { get => Get(new EncodingOptions()); set => Set(value); }

        // The encoded symbol, as the platform renderer would draw it.
        public BitMatrix Matrix { get; private set; }

        BitMatrix Encode() => string.IsNullOrEmpty(BarcodeValue) ? null
            : new MultiFormatWriter().encode(BarcodeValue, BarcodeFormat, BarcodeOptions.Width, BarcodeOptions.Height, BarcodeOptions.Hints);
    }
}
