// Stand-in for ImageCircle.Forms.Plugin.Abstractions: the round image, here a plain Image (its renderer is not rebuilt).
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
