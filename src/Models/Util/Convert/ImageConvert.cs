/*
 * Registered with the DependencyService as IImageConvert, it reads the whole file at a given path
 * into a byte array.
 */
using System.IO;
using Koi.Models.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(Koi.Models.Util.Convert.ImageConvert))]
namespace Koi.Models.Util.Convert
{
    public class ImageConvert : IImageConvert
    {
        public byte[] getByteArrayFromImage(string path)
        {
            return File.ReadAllBytes(path);
        }
    }
}
