/*
 * Posts one object as JSON: the constructor stores the URL and payload, then postReq serializes
 * it, sends it, reads the body and parses it as a JSON object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Koi.Models.Util
{
    class RequisitionManager
    {
        string URL;
        /// <summary>
        /// Static, so every instance shares one HttpClient and its connections.
        /// </summary>
        static HttpClient _cliente = new System.Net.Http.HttpClient();
        object req;

        public RequisitionManager(string URL, object req)
        {
            this.URL = URL;
            this.req = req;
        }

        public async Task<JObject> postReq()
        {
            string serializedReq = JsonConvert.SerializeObject(req);
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, URL);
            request.Content = new StringContent(serializedReq, Encoding.UTF8, "application/json");

            HttpResponseMessage httpResponse = await _cliente.SendAsync(request);
            string response = await httpResponse.Content.ReadAsStringAsync();

            // The status code is not checked; an empty or non-object body makes JObject.Parse
            // throw.
            return JObject.Parse(response);
        }
    }
}
