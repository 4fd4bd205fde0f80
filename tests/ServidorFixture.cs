using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace KNmHdgeoBD.Tests {
    // Starts the stand-in application server (stubs/KNmHdgeoWCF) under Mono on a free loopback port.
    public class ServidorFixture : IDisposable {
        public readonly int Puerto;
        Process proceso;

        public ServidorFixture() {
            // Port 0 asks the OS for a free loopback port; the listener is stopped so the server
            // can bind it.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Puerto = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Iniciar("ana=secreto");
        }

        public void Iniciar(string usuario) {
            string exe = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/KNmHdgeoWCF/bin/Debug/net48/KNmHdgeoWCF.exe");
            ProcessStartInfo info = new ProcessStartInfo("mono", exe + " " + Puerto + " " + usuario) { RedirectStandardOutput = true };
            proceso = Process.Start(info);
            // Blocks until the server prints its listening line, which it writes after host.Open;
            // null means it exited first.
            if (proceso.StandardOutput.ReadLine() == null)
                throw new InvalidOperationException("KNmHdgeoWCF no inició");
        }

        public void Detener() {
            proceso.Kill();
            proceso.WaitForExit();
        }

        public void Dispose() {
            Detener();
        }
    }
}
