// Stand-in for the Windows HTTP configuration tool (httpcfg.exe) that the certificate tool runs
// from its own folder to bind an SSL certificate to an address. The bindings are kept in a text
// file, one "address hash" line each, named by the environment variable SSL_BINDINGS (default
// ssl-bindings.txt beside this program):
//   set ssl -i ADDRESS -h HASH     binds the certificate hash to the address
//   query ssl -i ADDRESS           prints the address's binding, nothing when it has none
//   delete ssl -i ADDRESS          removes the address's binding
// Each value printed is followed by one blank, as the certificate tool's parser expects.
using System;
using System.Collections.Generic;
using System.IO;

namespace HttpCfg
{
    static class Program
    {
        static int Main(string[] args)
        {
            string file = Environment.GetEnvironmentVariable("SSL_BINDINGS")
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ssl-bindings.txt");
            string address = args[Array.IndexOf(args, "-i") + 1];
            List<string> bindings = new List<string>(File.Exists(file) ? File.ReadAllLines(file) : new string[0]);
            string bound = bindings.Find(line => line.StartsWith(address + " "));
            if (args[0] == "query")
            {
                if (bound == null)
                    return 1;
                Console.WriteLine("    IP      : " + address + " ");
                Console.WriteLine("    Hash    : " + bound.Substring(address.Length + 1) + " ");
                return 0;
            }
            bindings.Remove(bound);
            if (args[0] == "set")
                bindings.Add(address + " " + args[Array.IndexOf(args, "-h") + 1]);
            File.WriteAllLines(file, bindings);
            Console.WriteLine(args[0] + " completed");
            return 0;
        }
    }
}
