using System;
using WelreNex.Cert.ComServer;


namespace DuelCertExample
{
    /// <summary>
    /// Does a COM client's part where there is no COM: creates DuelCertUi, calls the IDuelCertUi
    /// member named by the first argument and prints every property of what comes back.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            IDuelCertUi certUi = new DuelCertUi();
            object result;
            switch (args.Length > 0 ? args[0] : "")
            {
                case "select": result = certUi.SelectCertificate(); break;
                case "display": result = certUi.DisplayCertificate(args[1]); break;
                case "valid-thumbprint": result = certUi.IsCertificateValidByThumbprint(args[1]); break;
                case "valid-file": result = certUi.IsCertificateValidByFileName(args[1]); break;
                case "cssz": result = certUi.GetCsszCertificate(args[1], args[2]); break;
                default:
                    Console.Error.WriteLine("usage: select | display THUMBPRINT | valid-thumbprint THUMBPRINT"
                        + " | valid-file FILE | cssz FROM TO");
                    return 2;
            }

            foreach (var property in result.GetType().GetProperties())
            {
                var value = property.GetValue(result);
                Console.WriteLine($"{property.Name}: {(value is byte[] bytes ? Convert.ToBase64String(bytes) : value)}");
            }

            return 0;
        }
    }
}
