// Stand-in for ZXing.Net: a decoded barcode.
namespace ZXing
{
    public class Result
    {
        public Result(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}

namespace ZXing.Mobile
{
    // Only here because src names the namespace ZXing.Mobile in a using (the package's scanning options type).
    public class MobileBarcodeScanningOptions
    {
    }
}
