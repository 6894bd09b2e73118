// Stand-in for the DaltaLio company backend: the program's start, e.g.
// dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
namespace DaltaLio.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var app = ServerApp.Build(args);
            app.Start();
            Console.WriteLine("DaltaLio backend stand-in listening on " + ServerApp.Address(app));
            app.WaitForShutdown();
        }
    }
}
