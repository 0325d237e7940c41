/*
 * Stand-in for the tournament service: console entry of the server in Server.cs/Service.cs.
 *
 *   TournamentServer [PORT] [REQUIRED_VERSION] [--env-file FILE] [--state-file FILE]
 *
 * PORT 0 (the default) picks a free port; REQUIRED_VERSION (default empty: no requirement) is the
 * version the update file names. Once serving, it prints on standard output, one per line:
 *   AT_SERVER_URL=http://127.0.0.1:PORT/v1
 *   AT_ADMIN_SERVER_URL=http://127.0.0.1:PORT/admin/v1
 *   VERSION_CHECK_URL=http://127.0.0.1:PORT/update.json
 *   AT_SERVER_PUBLIC_KEY=<base64 DER SubjectPublicKeyInfo of its RSA-2048 key>
 * (values need no quoting, so a shell can source them); --env-file writes the same lines to FILE
 * (complete when it appears). --state-file keeps the key pair and the data in FILE between runs (loaded at start
 * when it exists, written after each change). It serves until it gets SIGINT or SIGTERM.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace TournamentServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            string version = string.Empty, envFile = null, stateFile = null;
            int positional = 0;
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                Func<string> next = () =>
                {
                    if (i + 1 >= args.Length) throw new ArgumentException(a + " needs a value");
                    return args[++i];
                };
                try
                {
                    if (a == "--env-file") envFile = next();
                    else if (a == "--state-file") stateFile = next();
                    else if (a.StartsWith("--", StringComparison.Ordinal)) throw new ArgumentException("unknown option " + a);
                    else if (positional++ == 0) { if (!int.TryParse(a, out port) || port < 0 || port > 65535) throw new ArgumentException("bad port " + a); }
                    else if (positional == 2) version = a;
                    else throw new ArgumentException("unexpected argument " + a);
                }
                catch (ArgumentException e)
                {
                    Console.Error.WriteLine("TournamentServer: " + e.Message);
                    return 2;
                }
            }

            var server = Server.Start(port, version, stateFile);

            string lines = string.Empty;
            foreach (var name in new[] { "AT_SERVER_URL", "AT_ADMIN_SERVER_URL", "VERSION_CHECK_URL", "AT_SERVER_PUBLIC_KEY" })
            {
                lines += name + "=" + server.Settings[name] + "\n";
            }
            if (envFile != null) WriteWhole(envFile, lines);
            Console.Out.Write(lines);
            Console.Out.Flush();

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); }))
            {
                stop.Wait();
            }
            server.Stop();
            return 0;
        }

        /// <summary>Writes through a temporary file and a rename, so a reader never sees half of it.</summary>
        private static void WriteWhole(string path, string text)
        {
            string temp = path + ".tmp" + Environment.ProcessId;
            File.WriteAllText(temp, text);
            File.Move(temp, path, true);
        }
    }
}
