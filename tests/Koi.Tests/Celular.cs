using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Koi.Tests
{
    /// <summary>The app started as the start does: the phone stand-in against a fresh backend stand-in.</summary>
    public sealed class Celular : IDisposable
    {
        public readonly Backend Backend;
        public Phone.Phone Phone;
        public readonly string Properties = Path.GetTempFileName();
        public string Tela;

        public Celular(Func<string, string> seed = null)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var seedFile = Path.Combine(AppContext.BaseDirectory, "seed.json");
            if (seed != null)
            {
                var texto = seed(File.ReadAllText(seedFile));
                File.WriteAllText(seedFile = Path.GetTempFileName(), texto);
            }
            Backend = Backend.Start(port, seedFile);
            Models.configPath.UrlServidor = $"http://127.0.0.1:{port}";
            File.WriteAllText(Properties, "{}");
            Phone = new Phone.Phone(Properties);
        }

        public Celular Liga()
        {
            Tela = Phone.Start(() => new App());
            return this;
        }

        public string Faz(params string[] linhas)
        {
            Tela = string.Concat(linhas.Select(Phone.Execute));
            Assert.False(Phone.Crashed, Tela);
            return Tela;
        }

        /// <summary>Closes the app and starts it again on the same phone (its Properties stay).</summary>
        public Celular Religa()
        {
            Phone.Dispose();
            Phone = new Phone.Phone(Properties);
            return Liga();
        }

        /// <summary>Opens a page that nothing in the app opens, as its own navigation would.</summary>
        public string Abre(Func<Xamarin.Forms.Page> pagina) => Tela = Phone.Run(() => Phone.Top.Navigation.PushAsync(pagina()));

        public System.Collections.Generic.List<T> Linhas<T>(string lista) =>
            Phone.OnScreen<Xamarin.Forms.ListView>(lista).ItemsSource.Cast<T>().ToList();

        /// <summary>The list rows (`- N: ...`) of what the phone printed.</summary>
        public static string[] LinhasDaTela(string tela) => tela.Split('\n').Where(l => l.StartsWith("- ")).ToArray();

        public string Propriedade(string chave) => (string)JsonNode.Parse(File.ReadAllText(Properties))[chave];

        public Celular Entra(string user, string senha)
        {
            Liga();
            Faz("type entryLoginName " + user, "type entrySenhaName " + senha, "tap ENTRAR");
            return this;
        }

        /// <summary>Opens the hub of the n-th cell in the list of my cells.</summary>
        public Celular NaCelula(int n)
        {
            Faz($"item ListCelulas {n}");
            return this;
        }

        /// <summary>The picture the camera and the gallery hand back (see stubs/Plugin.Media).</summary>
        public void Foto(byte[] bytes)
        {
            var foto = Path.GetTempFileName();
            File.WriteAllBytes(foto, bytes);
            Environment.SetEnvironmentVariable("PHONE_PICTURE", foto);
        }

        /// <summary>The connection drops: the backend stops answering.</summary>
        public void SemConexao() => Backend.Web.StopAsync().GetAwaiter().GetResult();

        public JsonObject Item(string lista, string id) => Backend.Db[lista].AsArray().OfType<JsonObject>().First(o => (string)o["_id"] == id);

        public void Dispose()
        {
            Phone.Dispose();
            Environment.SetEnvironmentVariable("PHONE_PICTURE", null);
            Backend.Web.StopAsync().GetAwaiter().GetResult();
            File.Delete(Properties);
        }
    }
}
