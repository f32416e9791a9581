// Stand-in for the phone: the app's start. Reads commands, one a line, from stdin (EOF = quit) and prints the
// screen after each. Usage: dotnet run --project stubs/Phone [--backend URL]
using System;

namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string backend = null;
            for (var i = 0; i < args.Length - 1; i++)
                if (args[i] == "--backend") backend = args[i + 1];
            var phone = PhoneDriver.Start(backend);
            Console.WriteLine(phone.Send("show"));
            string line;
            while (!phone.Closed && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                Console.WriteLine(phone.Send(line));
            }
            return 0;
        }
    }
}
