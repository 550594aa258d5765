// The start: starts the backend stand-in on 127.0.0.1 with the data of stubs/VelroraServer/seed.json (or uses
// --server URL), builds scene 0 and reads one command a line from standard input (see README.md).
using System;
using UnityEngine;
using VelroraServerStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        int at = Array.IndexOf(args, "--server");
        VelroraBackend backend = null;
        if (at >= 0 && at + 1 < args.Length)
            Scenes.ServerUrl = args[at + 1];
        else
        {
            backend = VelroraBackend.Start();
            backend.LoadData(System.IO.Path.Combine(AppContext.BaseDirectory, "seed.json"));
            Scenes.ServerUrl = backend.BaseUrl;
        }
        Scenes.RegisterAll();
        var host = new Host(Console.Out);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            host.Execute(line);
            Console.Out.Flush();
        }
        backend?.Stop();
        return 0;
    }
}
