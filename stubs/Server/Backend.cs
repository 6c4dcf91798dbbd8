// Stand-in for the app's backend server (../shared/SERVER.md): every path the app calls, with its
// state in memory, loaded at start from seed.json beside it. Listens on 127.0.0.1, port from
// --port or KOI_SERVER_PORT (5080 by default).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Server
{
    public class Backend
    {
        readonly JsonObject db;
        readonly ConcurrentDictionary<string, string> sessions = new ConcurrentDictionary<string, string>();
        readonly ConcurrentDictionary<string, byte[]> images = new ConcurrentDictionary<string, byte[]>();
        int nextId;

        public static void Main(string[] args)
        {
            var port = args.SkipWhile(a => a != "--port").Skip(1).FirstOrDefault()
                ?? Environment.GetEnvironmentVariable("KOI_SERVER_PORT") ?? "5080";
            Start(int.Parse(port), Path.Combine(AppContext.BaseDirectory, "seed.json")).Web.WaitForShutdown();
        }

        public WebApplication Web { get; private set; }

        /// <summary>The state, as the app's calls leave it.</summary>
        public JsonObject Db => db;

        /// <summary>Starts the backend on 127.0.0.1:port with the state of the seed file.</summary>
        public static Backend Start(int port, string seedFile)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var backend = new Backend(File.ReadAllText(seedFile)) { Web = builder.Build() };
            backend.Map(backend.Web);
            backend.Web.StartAsync().GetAwaiter().GetResult();
            return backend;
        }

        Backend(string seed)
        {
            var today = DateTime.Today;
            var otherDay = today.Day == 1 ? 2 : 1;
            seed = seed.Replace("@hoje", today.ToString("MM-dd"))
                .Replace("@mes", $"{today:MM}-{otherDay:00}")
                .Replace("@outromes", $"{today.AddMonths(6):MM}-15");
            db = JsonNode.Parse(seed).AsObject();
            foreach (var membro in List("membros"))
                Complete(membro);
        }

        JsonArray List(string name) => db[name].AsArray();

        static string S(JsonNode node) => node?.GetValue<object>()?.ToString() ?? "";

        static JsonObject ById(JsonArray list, string id) => list.OfType<JsonObject>().FirstOrDefault(o => S(o["_id"]) == id);

        string NewId(string prefix) => prefix + "-" + System.Threading.Interlocked.Increment(ref nextId);

        static JsonObject Ok() => new JsonObject { ["success"] = true, ["message"] = "" };

        static JsonObject Fail(string message) => new JsonObject { ["success"] = false, ["message"] = message };

        void Complete(JsonNode membro)
        {
            var celula = ById(List("celulas"), S(membro["_id_Celula"]));
            membro["nm_Celula"] = S(celula?["name"]);
            membro["nm_Congregacao"] = S(celula?["nm_Congregacao"]);
            membro["nm_Rede"] = S(celula?["nm_Rede"]);
            membro["trilhos"] ??= List("trilhoPadrao").DeepClone();
        }

        void Map(WebApplication app)
        {
            Open(app, "/verifyVersion", (b, r) => new JsonObject
            {
                ["needUpdate"] = Version.Parse(S(b["version"])) < Version.Parse(S(db["versaoAtual"])),
                ["uriAtualiza"] = S(db["uriAtualiza"])
            });
            Open(app, "/authenticateApp", (b, r) => Login(b));
            Open(app, "/user/createUserApp", (b, r) => b.ContainsKey("nameIgreja") ? CadIgreja(b, User(b)) : CadUser(b));
            Post(app, "/user/alterData", AlterData);
            Post(app, "/user/updateImgPerfil", (b, u, r) =>
            {
                u["imgPerfil"] = Store(b, r);
                return Ok();
            });
            Post(app, "/igreja/consultaALL", (b, u, r) => new JsonObject { ["success"] = true, ["response"] = List("igrejas").DeepClone() });
            Post(app, "/celula/findCelulasSobLideranca", (b, u, r) => new JsonObject
            {
                ["success"] = true,
                ["response"] = new JsonArray(CelulasDe(u).Select(c => (JsonNode)new JsonObject
                {
                    ["_id"] = S(c["_id"]), ["name"] = S(c["name"]), ["nm_Lider"] = S(c["nm_Lider"]),
                    ["nm_Congregacao"] = S(c["nm_Congregacao"]), ["nm_Rede"] = S(c["nm_Rede"]),
                    ["uri_img_perfil"] = S(c["uri_img_logo"]), ["uri_img_capa"] = S(c["uri_img_capa"])
                }).ToArray())
            });
            Post(app, "/celula/getCelulaHub", CelulaHub);
            Post(app, "/celula/insertImage", (b, u, r) =>
            {
                var celula = ById(List("celulas"), S(b["_id_Celula"]));
                if (celula == null) return Fail("Célula não encontrada");
                var uri = Store(b, r);
                celula[b["isLogo"]?.GetValue<bool>() == true ? "uri_img_logo" : "uri_img_capa"] = uri;
                var ok = Ok();
                ok["uri"] = uri;
                return ok;
            });
            Post(app, "/palavra/getPalavraCelula", (b, u, r) =>
            {
                var palavra = List("palavras").FirstOrDefault(p => S(p["_id_Celula"]) == S(b["_id_Celula"]));
                if (palavra == null) return Fail("Esta célula ainda não recebeu a palavra");
                var ok = Ok();
                ok["url"] = S(palavra["url"]);
                ok["response"] = palavra.DeepClone();
                return ok;
            });
            Post(app, "/message/envia", (b, u, r) =>
            {
                var celula = ById(List("celulas"), S(b["_id_Cel"]));
                if (celula == null) return Fail("Célula não encontrada");
                celula["messagens"].AsArray().Add(new JsonObject
                {
                    ["_id"] = NewId("m"), ["_isNew"] = true, ["_idEscritoPor"] = S(b["_id_enviadaPor"]),
                    ["escritoPor"] = S(b["enviadaPor"]), ["dt_cad"] = DateTime.Now, ["conteudo"] = S(b["conteudo"])
                });
                return Ok();
            });
            Post(app, "/message/atualizaStatus", (b, u, r) => WithMessage(b, (list, m) => m["_isNew"] = false));
            Post(app, "/message/delete", (b, u, r) => WithMessage(b, (list, m) => list.Remove(m)));
            Post(app, "/membro/consultaById", (b, u, r) =>
            {
                var membro = ById(List("membros"), S(b["_id"]));
                return membro == null ? Fail("Membro não encontrado") : new JsonObject { ["success"] = true, ["response"] = membro.DeepClone() };
            });
            Post(app, "/trilho/updateTrilhoMembro", (b, u, r) =>
            {
                var degrau = ById(ById(List("membros"), S(b["_id_Membro"]))?["trilhos"]?.AsArray() ?? new JsonArray(), S(b["_id_Degrau"]));
                if (degrau == null) return Fail("Degrau não encontrado");
                degrau["feito"] = b["alteracao"]?.GetValue<bool>() == true;
                return Ok();
            });
            Post(app, "/membro/inativaMembro", (b, u, r) =>
            {
                var membro = ById(List("membros"), S(b["_id"]));
                if (membro == null) return Fail("Membro não encontrado");
                membro["status"] = 0;
                membro["motivoInativa"] = S(b["motivoInativa"]);
                membro["inativadoPor"] = S(u["_id"]);
                return Ok();
            });
            Post(app, "/membro/insereMembroApp", (b, u, r) =>
            {
                if (ById(List("celulas"), S(b["_id_Celula"])) == null) return Fail("Célula não encontrada");
                var membro = new JsonObject
                {
                    ["_id"] = NewId("mb"), ["name"] = S(b["name"]), ["_id_Celula"] = S(b["_id_Celula"]), ["telefone"] = S(b["telefone"]),
                    ["email"] = S(b["email"]), ["data_Nasc"] = b["data_Nasc"]?.DeepClone(), ["encontro"] = b["encontro"]?.DeepClone(),
                    ["batizado"] = b["batizado"]?.DeepClone(), ["estCivil"] = b["estCivil"]?.DeepClone(), ["sexo"] = S(b["sexo"]),
                    ["status"] = 1, ["uri_Img_perfil"] = ""
                };
                Complete(membro);
                List("membros").Add(membro);
                return Ok();
            });
            Post(app, "/membro/getAniversariantes", Aniversariantes);
            Post(app, "/relatorio/relatoriosPendentesApp", (b, u, r) => new JsonObject
            {
                ["success"] = true,
                ["response"] = new JsonArray(CelulasDe(u).Select(c => (c, rel: Ultimo(S(c["_id"])))).Where(x => x.rel != null).Select(x => (JsonNode)new JsonObject
                {
                    ["_id"] = S(x.c["_id"]), ["name"] = S(x.c["name"]), ["nrRelatorio"] = x.rel["nrRelatorio"].DeepClone(),
                    ["nm_Rede"] = S(x.c["nm_Rede"]), ["nm_Congregacao"] = S(x.c["nm_Congregacao"]), ["dt_cad"] = x.rel["dt_cad"].DeepClone(),
                    ["uri_img_logo"] = S(x.c["uri_img_logo"]), ["sts_Relatorio"] = x.rel["relatorioEntrege"].DeepClone()
                }).ToArray())
            });
            Post(app, "/relatorio/getRelatorioByCelula", RelatorioByCelula);
            Post(app, "/relatorio/cadastra", (b, u, r) =>
            {
                var relatorio = ById(List("relatorios"), S(b["_id"]));
                if (relatorio == null) return Fail("Relatório não encontrado");
                foreach (var field in b.ToList())
                    if (field.Key != "token" && field.Key != "baseUsed" && field.Key != "_id_Celula")
                        relatorio[field.Key] = field.Value?.DeepClone();
                var ok = Ok();
                ok["message"] = relatorio["relatorioEntrege"]?.GetValue<bool>() == true ? "Relatório entregue" : "Relatório salvo";
                return ok;
            });
            app.MapGet("/imagens/{name}", (string name) =>
                images.TryGetValue(name, out var bytes) ? Results.Bytes(bytes, "image/jpeg") : Results.NotFound());
        }

        void Post(WebApplication app, string path, Func<JsonObject, JsonObject, HttpRequest, JsonObject> handler) =>
            Open(app, path, (b, r) =>
            {
                var user = User(b);
                return user == null ? Fail("Sessão inválida, entre novamente") : handler(b, user, r);
            });

        void Open(WebApplication app, string path, Func<JsonObject, HttpRequest, JsonObject> handler) =>
            app.MapPost(path, async (HttpRequest request) =>
            {
                var body = (await JsonNode.ParseAsync(request.Body))?.AsObject() ?? new JsonObject();
                JsonObject answer;
                lock (db) answer = handler(body, request);
                return Results.Text(answer.ToJsonString(), "application/json");
            });

        JsonObject User(JsonObject body)
        {
            if (S(body["baseUsed"]) != S(db["base"]) || !sessions.TryGetValue(S(body["token"]), out var id)) return null;
            return ById(List("users"), id);
        }

        string Session(JsonObject user)
        {
            var token = Guid.NewGuid().ToString("N");
            sessions[token] = S(user["_id"]);
            return token;
        }

        JsonObject Login(JsonObject b)
        {
            var name = S(b["name"]);
            var user = List("users").OfType<JsonObject>().FirstOrDefault(u => (S(u["user"]) == name || S(u["email"]) == name) && S(u["password"]) == S(b["password"]));
            if (user == null) return Fail("Usuario ou Senha incorretos");
            return new JsonObject
            {
                ["success"] = true, ["token"] = Session(user), ["base"] = S(db["base"]), ["_id"] = S(user["_id"]), ["name"] = S(user["name"]),
                ["user"] = S(user["user"]), ["stagio"] = user["stagio"].DeepClone(), ["imgPerfil"] = S(user["imgPerfil"]), ["email"] = S(user["email"])
            };
        }

        JsonObject CadUser(JsonObject b)
        {
            var refused = new JsonObject { ["success"] = false, ["userId"] = "", ["userName"] = "", ["userBase"] = "", ["token"] = "" };
            if (S(b["baseUsed"]) != S(db["base"]) || S(b["user"]) == "" || S(b["password"]) == "") return refused;
            if (List("users").Any(u => S(u["user"]) == S(b["user"]) || S(u["email"]) == S(b["email"]))) return refused;
            var user = new JsonObject
            {
                ["_id"] = NewId("u"), ["name"] = S(b["name"]), ["user"] = S(b["user"]), ["email"] = S(b["email"]),
                ["password"] = S(b["password"]), ["stagio"] = 1, ["imgPerfil"] = ""
            };
            List("users").Add(user);
            return new JsonObject { ["success"] = true, ["userId"] = S(user["_id"]), ["userName"] = S(user["user"]), ["userBase"] = S(db["base"]), ["token"] = Session(user) };
        }

        JsonObject CadIgreja(JsonObject b, JsonObject user)
        {
            if (user == null) return Fail("Sessão inválida, entre novamente");
            var igreja = new JsonObject
            {
                ["_id"] = NewId("i"), ["name"] = S(b["nameIgreja"]), ["nm_Lider"] = S(b["namePastorIgreja"]),
                ["_id_Lider"] = b["isLiderIgreja"]?.GetValue<bool>() == true ? S(user["_id"]) : "", ["uri_img_logo"] = ""
            };
            List("igrejas").Add(igreja);
            var ok = Ok();
            ok["igreja"] = igreja.DeepClone();
            if (b["isCadFull"]?.GetValue<bool>() == true)
            {
                var rede = new JsonObject
                {
                    ["_id"] = NewId("r"), ["name"] = S(b["nameRede"]), ["nm_Lider"] = S(b["nameLiderRede"]),
                    ["_id_Lider"] = b["isLiderRede"]?.GetValue<bool>() == true ? S(user["_id"]) : "",
                    ["_id_Congregacao"] = S(igreja["_id"]), ["nm_Congregacao"] = S(igreja["name"])
                };
                List("redes").Add(rede);
                ok["rede"] = rede.DeepClone();
            }
            user["stagio"] = 3;
            return ok;
        }

        JsonObject AlterData(JsonObject b, JsonObject user, HttpRequest r)
        {
            var target = ById(List("users"), S(b["_id"]));
            if (target != user) return Fail("Só é possível alterar o próprio perfil");
            var tipo = b["tipo"]?.GetValue<int>() ?? 0;
            var campo = tipo == 1 ? "name" : tipo == 2 ? "email" : tipo == 3 ? "user" : tipo == 4 ? "password" : null;
            if (campo == null) return Fail("Tipo de alteração desconhecido");
            if (tipo == 4 && S(b["old"]) != S(user["password"])) return Fail("Senha atual incorreta. ");
            if (S(b["alteredData"]) == "") return Fail("O novo valor está vazio. ");
            user[campo] = S(b["alteredData"]);
            return Ok();
        }

        string Store(JsonObject b, HttpRequest r)
        {
            var name = NewId("img") + ".jpg";
            images[name] = Convert.FromBase64String(S(b["image64"]));
            return $"{r.Scheme}://{r.Host}/imagens/{name}";
        }

        JsonObject WithMessage(JsonObject b, Action<JsonArray, JsonObject> change)
        {
            var messagens = ById(List("celulas"), S(b["_id_Celula"]))?["messagens"]?.AsArray();
            var message = messagens == null ? null : ById(messagens, S(b["_id_Message"]));
            if (message == null) return Fail("Mensagem não encontrada");
            change(messagens, message);
            return Ok();
        }

        // The cells under the user's leadership: those the user leads or co-leads.
        JsonObject[] CelulasDe(JsonObject user) => List("celulas").OfType<JsonObject>()
            .Where(c => S(c["_id_Lider"]) == S(user["_id"]) || S(c["_id_Colider"]) == S(user["_id"])).ToArray();

        JsonObject[] Membros(string idCelula) => List("membros").OfType<JsonObject>()
            .Where(m => S(m["_id_Celula"]) == idCelula && m["status"]?.GetValue<int>() == 1).ToArray();

        JsonObject[] Relatorios(string idCelula) => List("relatorios").OfType<JsonObject>()
            .Where(r => S(r["_id_Celula"]) == idCelula).OrderBy(r => r["nrRelatorio"].GetValue<int>()).ToArray();

        JsonObject Ultimo(string idCelula) => Relatorios(idCelula).LastOrDefault();

        JsonObject CelulaHub(JsonObject b, JsonObject user, HttpRequest r)
        {
            var celula = ById(List("celulas"), S(b["_id_Celula"]));
            if (celula == null) return Fail("Célula não encontrada");
            var ultimos = Relatorios(S(celula["_id"])).Where(rel => rel["relatorioEntrege"]?.GetValue<bool>() == true).TakeLast(4).ToArray();
            var membros = Membros(S(celula["_id"])).Select(m => (JsonNode)new JsonObject
            {
                ["_id"] = S(m["_id"]), ["name"] = S(m["name"]),
                ["frequencia"] = new JsonArray(ultimos.Select(rel => rel["membros"].AsArray().FirstOrDefault(x => S(x["_id"]) == S(m["_id"])))
                    .Where(x => x != null).Select(x => (JsonNode)new JsonObject
                    {
                        ["celula"] = x["celula"].DeepClone(), ["discipulado"] = x["discipulado"].DeepClone(),
                        ["tadel"] = x["tadel"].DeepClone(), ["celebracao"] = x["celebracao"].DeepClone()
                    }).ToArray())
            }).ToArray();
            return new JsonObject
            {
                ["success"] = true,
                ["dataNow"] = DateTime.Now,
                ["response"] = new JsonObject
                {
                    ["objCelula"] = celula.DeepClone(),
                    ["objGrafico"] = new JsonObject
                    {
                        ["membros"] = new JsonArray(membros),
                        ["dateCelula"] = new JsonArray(ultimos.Select(rel => rel["dt_cad"].DeepClone()).ToArray())
                    },
                    ["objGraficoQuantidade"] = new JsonObject
                    {
                        ["quantidade"] = new JsonArray(ultimos.Select(rel => (JsonNode)rel["membros"].AsArray()
                            .Count(x => x["celula"]["presenca"].GetValue<bool>())).ToArray())
                    }
                }
            };
        }

        JsonObject Aniversariantes(JsonObject b, JsonObject user, HttpRequest r)
        {
            var today = DateTime.Today;
            var membros = CelulasDe(user).SelectMany(c => Membros(S(c["_id"])))
                .Select(m => (m, nasc: DateTime.Parse(S(m["data_Nasc"])))).Where(x => x.nasc.Month == today.Month).ToArray();
            JsonArray Lista(Func<DateTime, bool> quando) => new JsonArray(membros.Where(x => quando(x.nasc)).OrderBy(x => x.nasc.Day).Select(x => (JsonNode)new JsonObject
            {
                ["_id"] = S(x.m["_id"]), ["name"] = S(x.m["name"]), ["nm_Congregacao"] = S(x.m["nm_Congregacao"]), ["uri_Img_perfil"] = S(x.m["uri_Img_perfil"]),
                ["nm_Rede"] = S(x.m["nm_Rede"]), ["nm_Celula"] = S(x.m["nm_Celula"]), ["telefone"] = S(x.m["telefone"]),
                ["dia"] = x.nasc.Day.ToString(), ["mes"] = x.nasc.Month.ToString(), ["data"] = x.nasc.ToString("dd/MM")
            }).ToArray());
            return new JsonObject
            {
                ["success"] = true, ["mes"] = today.Month - 1,
                ["responseDia"] = Lista(n => n.Day == today.Day), ["responseMes"] = Lista(n => true)
            };
        }

        JsonObject RelatorioByCelula(JsonObject b, JsonObject user, HttpRequest r)
        {
            var celula = ById(List("celulas"), S(b["_id_Celula"]));
            var relatorio = celula == null ? null : Ultimo(S(celula["_id"]));
            if (relatorio == null) return Fail("Nenhum relatório para esta célula");
            var salvos = relatorio["membros"]?.AsArray() ?? new JsonArray();
            var membros = Membros(S(celula["_id"])).Select(m => salvos.FirstOrDefault(x => S(x["_id"]) == S(m["_id"]))?.DeepClone() ?? new JsonObject
            {
                ["_id"] = S(m["_id"]), ["name"] = S(m["name"]),
                ["celula"] = Falta(), ["discipulado"] = Falta(), ["tadel"] = Falta(), ["celebracao"] = Falta()
            }).ToArray();
            var response = relatorio.DeepClone().AsObject();
            foreach (var campo in new[] { "nm_Celula", "nm_Congregacao", "nm_Rede", "nm_Lider" })
                response[campo] ??= S(celula[campo == "nm_Celula" ? "name" : campo]);
            foreach (var campo in new[] { "_id_Lider", "_id_Congregacao", "_id_Rede" })
                response[campo] ??= S(celula[campo]);
            return new JsonObject
            {
                ["success"] = true, ["response"] = response, ["membros"] = new JsonArray(membros),
                ["visitantes"] = relatorio["visitantes"]?.DeepClone() ?? new JsonArray()
            };
        }

        static JsonObject Falta() => new JsonObject { ["presenca"] = false, ["motivo"] = "" };
    }
}
