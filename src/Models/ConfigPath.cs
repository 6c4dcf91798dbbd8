namespace Koi.Models
{
    public static class configPath
    {
        public static string PathApp { get; set; }
    }
}
