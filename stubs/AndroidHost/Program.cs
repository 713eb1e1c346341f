// The launcher's command line: --manufacturer NAME (default "Zebra Technologies") and
// --pref KEY=VALUE (any number) set the device; then the screen's commands are read from standard
// input until "quit" or its end, and what the screen shows is printed after each one.
using System;
using System.Collections.Generic;

namespace AndroidHost
{
    static class Program
    {
        static int Main(string[] args)
        {
            string manufacturer = "Zebra Technologies";
            var prefs = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--manufacturer" && i + 1 < args.Length)
                    manufacturer = args[++i];
                else if (args[i] == "--pref" && i + 1 < args.Length)
                    prefs.Add(args[++i]);
                else
                {
                    Console.Error.WriteLine("usage: AndroidHost [--manufacturer NAME] [--pref KEY=VALUE]...");
                    return 2;
                }
            }
            using (var device = Device.Start(manufacturer, prefs))
            {
                string screen = device.Look();
                foreach (var line in device.Log)
                    Console.WriteLine("log: " + line);
                device.Echo = line => Console.WriteLine("log: " + line);
                Console.WriteLine(screen);
                string command;
                while ((command = Console.ReadLine()) != null && command.Trim() != "quit")
                {
                    Console.WriteLine("> " + command);
                    Console.WriteLine(device.Run(command));
                }
            }
            return 0;
        }
    }
}
