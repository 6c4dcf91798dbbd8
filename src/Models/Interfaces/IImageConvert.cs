/*
 * Contract: return an image's bytes given its path; implementations do the reading.
 */
namespace Koi.Models.Interfaces
{
    public interface IImageConvert
    {
        byte[] getByteArrayFromImage(string path);
    }
}
