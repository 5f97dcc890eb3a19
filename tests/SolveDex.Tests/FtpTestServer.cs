/*
 * Runs a minimal FTP server on the loopback address over a local folder, so upload code can be
 * tested without a real server. The constructor starts a control listener on a free port and a
 * background accept thread. Each connection gets its own thread running a command loop, and that
 * loop keeps its own working folder, login state and passive data listener in locals. Command
 * paths are resolved against the working folder and mapped under Root. Dispose stops only the
 * control listener, which ends the accept loop.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SolveDex.Tests
{
    /// <summary>
    /// A small FTP server on 127.0.0.1 over a root folder, for one user: login, PWD/CWD, TYPE, PASV/EPSV, STOR and
    /// MKD (550 when the folder is there already); other commands get 200.
    /// </summary>
    internal sealed class FtpTestServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system pick a free port, and Port reads it back.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string _user;
        private readonly string _password;

        public FtpTestServer(string root, string user, string password)
        {
            Root = root;
            _user = user;
            _password = password;
            Directory.CreateDirectory(root);
            // Start has to come before Port is read, because until then LocalEndpoint still
            // reports port 0.
            _listener.Start();
            // Background threads don't keep the test process alive after the tests finish.
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public string Root { get; }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public void Dispose()
        {
            // Stopping the listener makes the blocked AcceptTcpClient throw, which ends Accept.
            // Sessions that are already open keep running on their own threads until their client
            // disconnects.
            _listener.Stop();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // Reaching this after Dispose is the normal way the accept loop ends.
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                // The reader and writer share one network stream. CRLF is the FTP line ending,
                // AutoFlush sends each reply at once, and a UTF-8 encoding without BOM keeps stray
                // bytes out of the first reply.
                var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
                string cwd = "/";
                string user = null;
                bool loggedIn = false;
                TcpListener data = null;
                writer.WriteLine("220 ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int space = line.IndexOf(' ');
                    // Only the verb is upper-cased. The argument keeps its case and everything
                    // after the first space, so "STOR my file.txt" gives the argument "my
                    // file.txt".
                    string verb = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
                    string arg = space < 0 ? "" : line.Substring(space + 1);
                    if (verb == "USER")
                    {
                        user = arg;
                        writer.WriteLine("331 password please");
                        continue;
                    }
                    if (verb == "PASS")
                    {
                        // The password is checked against the name from the last USER. A PASS with
                        // no USER before it compares null and is refused.
                        loggedIn = user == _user && arg == _password;
                        writer.WriteLine(loggedIn ? "230 logged in" : "530 login incorrect");
                        continue;
                    }
                    if (verb == "QUIT")
                    {
                        writer.WriteLine("221 bye");
                        return;
                    }
                    // Every command below this point requires a successful login.
                    if (!loggedIn)
                    {
                        writer.WriteLine("530 not logged in");
                        continue;
                    }
                    switch (verb)
                    {
                        case "PWD":
                            writer.WriteLine("257 \"" + cwd + "\"");
                            break;
                        case "CWD":
                            string folder = Resolve(cwd, arg);
                            if (Directory.Exists(Local(folder)))
                            {
                                cwd = folder;
                                writer.WriteLine("250 ok");
                            }
                            else
                            {
                                writer.WriteLine("550 no such folder");
                            }
                            break;
                        case "MKD":
                            string made = Resolve(cwd, arg);
                            // An existing folder gets 550, and the client sees that as a failure;
                            // ToolTests relies on this for the second MKD.
                            if (Directory.Exists(Local(made)))
                            {
                                writer.WriteLine("550 exists");
                            }
                            else
                            {
                                Directory.CreateDirectory(Local(made));
                                writer.WriteLine("257 \"" + made + "\" created");
                            }
                            break;
                        case "PASV":
                        case "EPSV":
                            // Each PASV or EPSV opens a fresh data listener on a free port and
                            // replaces the one in data, so STOR needs one of them before it.
                            data = new TcpListener(IPAddress.Loopback, 0);
                            data.Start();
                            int port = ((IPEndPoint)data.LocalEndpoint).Port;
                            // PASV splits the port into a high byte and a low byte. For example,
                            // 50000 gives 50000>>8 = 195 and 50000&0xFF = 80, and the client
                            // rebuilds it as 195*256+80.
                            writer.WriteLine(verb == "PASV"
                                ? "227 Entering Passive Mode (127,0,0,1," + (port >> 8) + "," + (port & 0xFF) + ")"
                                : "229 Entering Extended Passive Mode (|||" + port + "|)");
                            break;
                        case "STOR":
                            string target = Local(Resolve(cwd, arg));
                            writer.WriteLine("150 sending");
                            // STOR waits for the client to connect to the last data listener,
                            // which serves only this one transfer and is stopped afterwards.
                            using (TcpClient channel = data.AcceptTcpClient())
                            using (FileStream file = File.Create(target))
                            {
                                // The copy runs until the client closes the data connection, which
                                // marks the end of the file.
                                channel.GetStream().CopyTo(file);
                            }
                            data.Stop();
                            // 226 is sent only after the file is closed, so the upload is complete
                            // on disk once the client sees it.
                            writer.WriteLine("226 stored");
                            break;
                        default:
                            // Any other command, such as TYPE, is accepted without doing anything.
                            writer.WriteLine("200 ok");
                            break;
                    }
                }
            }
        }

        private static string Resolve(string cwd, string path)
        {
            // An absolute path is kept as given, and a relative one is joined to cwd. For example,
            // cwd "/upload" with "report.txt" gives "/upload/report.txt", and cwd "/" with
            // "upload" gives "/upload".
            string full = path.StartsWith("/") ? path : cwd.TrimEnd('/') + "/" + path;
            // A trailing slash is trimmed except on the root itself, so "/" stays "/" and
            // "/upload/" becomes "/upload".
            return full.Length > 1 ? full.TrimEnd('/') : full;
        }

        private string Local(string path)
        {
            // The leading slash is removed because Path.Combine would otherwise treat the path as
            // rooted and drop Root.
            return Path.Combine(Root, path.TrimStart('/'));
        }
    }
}
