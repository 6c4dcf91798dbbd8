/*
 * Static app-wide settings: PathApp starts null, while UrlServidor has a preset default.
 */
namespace Koi.Models
{
    public static class configPath
    {
        public static string PathApp { get; set; }

        public static string UrlServidor { get; set; } = "https://203.0.113.10";
    }
}
