// Plays the game from typed commands, one a line, until the input ends or the game quits.
using System;
using System.Linq;

var host = new Host();
GameManager.isLite = args.Contains("lite");
Console.Write(host.Start());
while (!host.Quit)
{
    if (!Console.IsInputRedirected) Console.Write("> ");
    string line = Console.ReadLine();
    if (line == null) break;
    if (Console.IsInputRedirected && line.Trim().Length > 0) Console.WriteLine("> " + line);
    Console.Write(host.Execute(line));
}
