// Stand-in for Windows service control (System.ServiceProcess) and WMI (System.Management), which
// Mono does not implement. Only what SrvController calls is here. It keeps one table of services
// for the process, read from services.txt next to the program, and changes it as Windows would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace System.ServiceProcess {
    /// <summary>
    /// Only two states are here, while the real enum also has pending and paused states, which this
    /// stub never reports.
    /// </summary>
    public enum ServiceControllerStatus {
        Stopped = 1,
        Running = 4
    }

    public class TimeoutException : SystemException {
        public TimeoutException(string message) : base(message) {
        }
    }

    public class ServiceController {
        internal sealed class Entry {
            public string DisplayName;
            public ServiceControllerStatus Status;
            public string StartMode;
        }

        internal static readonly Dictionary<string, Entry> Table = Load();

        private readonly string serviceName;

        public ServiceController(string name) {
            this.serviceName = name;
        }

        public string ServiceName {
            get { return this.serviceName; }
        }

        public string DisplayName {
            get {
                lock (Table) {
                    return Find(this.serviceName).DisplayName;
                }
            }
        }

        public ServiceControllerStatus Status {
            get {
                lock (Table) {
                    return Find(this.serviceName).Status;
                }
            }
        }

        public void Start() {
            lock (Table) {
                Entry entry = Find(this.serviceName);
                if (entry.StartMode == "Disabled") {
                    throw new InvalidOperationException("Cannot start service " + this.serviceName + ": the service is disabled.");
                }
                if (entry.Status == ServiceControllerStatus.Running) {
                    throw new InvalidOperationException("Cannot start service " + this.serviceName + ": an instance of the service is already running.");
                }
                // Start and Stop change the status at once, where Windows passes through
                // StartPending or StopPending, so WaitForStatus after them returns on its first
                // check.
                entry.Status = ServiceControllerStatus.Running;
            }
        }

        public void Stop() {
            lock (Table) {
                Entry entry = Find(this.serviceName);
                if (entry.Status == ServiceControllerStatus.Stopped) {
                    throw new InvalidOperationException("Cannot stop service " + this.serviceName + ": the service has not been started.");
                }
                entry.Status = ServiceControllerStatus.Stopped;
            }
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout) {
            DateTime deadline = DateTime.UtcNow + timeout;
            while (Status != desiredStatus) {
                if (DateTime.UtcNow >= deadline) {
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                }
                Thread.Sleep(50);
            }
        }

        public static ServiceController[] GetServices() {
            lock (Table) {
                return Table.Keys.Select(name => new ServiceController(name)).ToArray();
            }
        }

        internal static Entry Find(string name) {
            Entry entry;
            if (name == null || !Table.TryGetValue(name, out entry)) {
                throw new InvalidOperationException("Service " + name + " was not found on computer '.'.");
            }
            return entry;
        }

        // Lines of services.txt: name|display name|status|start mode; '#' starts a comment line.
        private static Dictionary<string, Entry> Load() {
            Dictionary<string, Entry> services = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "services.txt");
            // A missing services.txt or a line with fewer than four fields makes the static
            // initializer throw, so every ServiceController use then fails; a repeated name keeps
            // its last line.
            foreach (string line in File.ReadAllLines(path)) {
                if (line.Trim().Length == 0 || line.StartsWith("#")) {
                    continue;
                }
                string[] fields = line.Split('|');
                services[fields[0]] = new Entry {
                    DisplayName = fields[1],
                    Status = (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), fields[2]),
                    StartMode = fields[3]
                };
            }
            return services;
        }
    }
}

namespace System.Management {
    using System.ServiceProcess;

    public class ManagementBaseObject {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName] {
            get { return this.properties[propertyName]; }
            set { this.properties[propertyName] = value; }
        }
    }

    // Only Win32_Service objects, with the StartMode property and the ChangeStartMode method.
    public class ManagementObject {
        private const string Prefix = "Win32_Service.Name='";
        private static readonly string[] StartModes = { "Boot", "System", "Auto", "Manual", "Disabled" };
        private readonly string serviceName;

        public ManagementObject(string path) {
            if (!path.StartsWith(Prefix) || !path.EndsWith("'")) {
                throw new ArgumentException("Invalid object path " + path);
            }
            string quoted = path.Substring(Prefix.Length, path.Length - Prefix.Length - 1);
            StringBuilder name = new StringBuilder();
            for (int i = 0; i < quoted.Length; i++) {
                if (quoted[i] == '\\' && i + 1 < quoted.Length) {
                    i++;
                }
                name.Append(quoted[i]);
            }
            this.serviceName = name.ToString();
        }

        public object this[string propertyName] {
            get {
                // An unknown property throws ArgumentException here, where System.Management
                // throws ManagementException.
                if (propertyName != "StartMode") {
                    throw new ArgumentException("Not found: " + propertyName);
                }
                lock (ServiceController.Table) {
                    return ServiceController.Find(this.serviceName).StartMode;
                }
            }
        }

        public ManagementBaseObject GetMethodParameters(string methodName) {
            // The method name is ignored and the returned bag is empty and takes any key, where
            // the real object holds only the method's declared parameters.
            return new ManagementBaseObject();
        }

        // Answers as WMI does: ReturnValue 0 when done, 21 (invalid parameter) for an unknown mode.
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options) {
            if (methodName != "ChangeStartMode") {
                throw new ArgumentException("Not found: " + methodName);
            }
            ManagementBaseObject outParameters = new ManagementBaseObject();
            string mode = (string)inParameters["StartMode"];
            lock (ServiceController.Table) {
                ServiceController.Entry entry = ServiceController.Find(this.serviceName);
                bool known = Array.IndexOf(StartModes, mode) >= 0;
                if (known) {
                    entry.StartMode = mode;
                }
                outParameters["ReturnValue"] = known ? 0u : 21u;
            }
            return outParameters;
        }
    }
}
