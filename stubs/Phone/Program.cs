// Stand-in for the phone: the start. It points the app's server setting at this machine, creates
// the app's App, shows its MainPage and reads the commands of ../shared/PHONE.md until the input ends.
using System;

namespace Phone
{
    static class Program
    {
        static int Main()
        {
            Koi.Models.configPath.UrlServidor = Environment.GetEnvironmentVariable("KOI_SERVER") ?? "http://127.0.0.1:5080";
            using var phone = new Phone(Environment.GetEnvironmentVariable("PHONE_PROPERTIES") ?? "phone-properties.json");
            Console.Write(phone.Start(() => new Koi.App()));
            string line;
            while (!phone.Crashed && (line = Console.ReadLine()) != null)
                if (line.Trim().Length > 0)
                    Console.Write(phone.Execute(line));
            return phone.Crashed ? 1 : 0;
        }
    }
}
