/*
 * Acts as the HTTP endpoint that the logger and tracker tests post to. The constructor picks a
 * free loopback port, starts HttpListener on it and runs an accept loop in the background. That
 * loop decompresses gzip bodies, queues each body and answers 200. Receive takes the bodies in
 * arrival order, waiting up to a timeout and returning null if none comes.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace TalvaVel.DeskRest.Tests;

/// <summary>
///     An HTTP listener at 127.0.0.1 that keeps the body of each request it answers.
/// </summary>
internal sealed class LocalServer : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly BlockingCollection<string> _bodies = new();

    public LocalServer()
    {
        // Port 0 lets the system choose a free port; the probe is stopped at once so HttpListener
        // can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        Address = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(Address);
        _listener.Start();
        _ = Task.Run(AcceptAsync);
    }

    public string Address { get; }

    public string Receive(TimeSpan timeout)
    {
        return _bodies.TryTake(out var body, timeout) ? body : null;
    }

    public void Dispose()
    {
        _listener.Close();
    }

    private async Task AcceptAsync()
    {
        while (_listener.IsListening)
        {
            var context = await _listener.GetContextAsync();
            Stream stream = context.Request.InputStream;
            // Gzip bodies are decompressed so the tests can search their text.
            if (context.Request.Headers["Content-Encoding"] == "gzip")
            {
                stream = new GZipStream(stream, CompressionMode.Decompress);
            }
            using (var reader = new StreamReader(stream))
            {
                // The body is queued before the response is closed, so once the client sees the
                // reply, Receive can already take it.
                _bodies.Add(await reader.ReadToEndAsync());
            }
            context.Response.StatusCode = 200;
            context.Response.Close();
        }
    }
}
