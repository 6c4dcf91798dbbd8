namespace Koi.Models.Requisicoes
{
    class reqAlteraSenha
    {
        public string baseUsed { get; set; }
        public string token { get; set; }
        public int tipo { get; set; } //0 -> Alterar senha Atraves do Email | 2 -> Alterar senha Atraves do proprio App
        public string alteredData { get; set; }
        public string _id { get; set; }

        public string old { get; set; }
    }
}
