// Stand-in for Plugin.Media (the phone's camera and gallery): both hand back the picture file that
// the setting PHONE_PICTURE names, and null, as a cancelled pick, when it names none.
using System;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }

    public class Media
    {
        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => PickPhotoAsync();

        public Task<MediaFile> PickPhotoAsync()
        {
            var path = Environment.GetEnvironmentVariable("PHONE_PICTURE");
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new MediaFile { Path = path });
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool AllowCropping { get; set; }
    }

    public class MediaFile
    {
        public string Path { get; set; }
    }
}
