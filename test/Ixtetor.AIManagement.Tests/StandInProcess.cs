/*
 * Runs a program from the stubs folder as a child dotnet process on a free loopback port for one
 * test, and kills it along with its child processes on Dispose. The constructor learns a free port
 * by binding a listener to port 0, then releases it. It substitutes the resulting URL for every
 * {url} placeholder in the arguments, starts the process, and polls with TCP connects until the
 * server accepts.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Ixtetor.AIManagement.Tests;

// Starts one of the stand-in servers of stubs/ on a free loopback port for the length of a test.
public sealed class StandInProcess : IDisposable
{
    private readonly Process _process;

    public string Url { get; }

    public StandInProcess(string name, params string[] arguments)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();

        var startInfo = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
        startInfo.ArgumentList.Add(PageTestBase.StandInPath(name));
        foreach (var argument in arguments)
        {
            startInfo.ArgumentList.Add(argument.Replace("{url}", Url));
        }

        _process = Process.Start(startInfo)!;
        _process.ErrorDataReceived += (_, _) => { };
        _process.BeginErrorReadLine();
        using var client = new TcpClient();
        // Refused connects are retried 100 times, 100 ms apart, which is about ten seconds. When
        // attempt reaches 100 the filter no longer matches, so the SocketException from the 101st
        // try leaves the constructor.
        for (var attempt = 0; ; attempt++)
        {
            try
            {
                client.Connect(IPAddress.Loopback, new Uri(Url).Port);
                break;
            }
            catch (SocketException) when (attempt < 100)
            {
                Thread.Sleep(100);
            }
        }
    }

    public void Dispose()
    {
        _process.Kill(true);
        _process.Dispose();
    }
}
