namespace Koi.Models
{
    public static class configPath
    {
        public static string PathApp { get; set; }

        public static string UrlServidor { get; set; } = "http://203.0.113.10";
    }
}
