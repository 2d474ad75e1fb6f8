// Stand-in for the game's servers: the command line. `dotnet run --project stubs/GameServer [mainPort blazePort sfsPort]`.
using GameServer;

int[] ports = args.Length == 3 ? args.Select(int.Parse).ToArray() : new[] { Settings.MainPort, Settings.BlazePort, Settings.SfsPort };
using Server server = new Server(ports[0], ports[1], ports[2]).Start();
Console.WriteLine($"Main API http://{Settings.Host}:{server.MainPort}/ (bundles under /bundles/), Blaze API http://{Settings.Host}:{server.BlazePort}/, SmartFox {Settings.Host}:{server.SfsPort}");
Thread.Sleep(Timeout.Infinite);
