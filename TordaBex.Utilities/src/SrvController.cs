/*
 * Controls Windows services by name. Start, stop and restart use ServiceController, wait for the
 * target status within a timeout, and turn any exception into a false result. The start mode is
 * read and changed through a WMI Win32_Service object found by that name. Start and restart first
 * switch a Disabled service to Auto, because a disabled service cannot be started. GetServiceNames
 * lists every installed service as a Service record.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Management;

namespace TordaBex.Utilities {
    public class SrvController {
        /// <summary>
        /// A plain holder of strings; GetServiceNames fills name, display name and status only, so
        /// StartMode stays null there.
        /// </summary>
        public class Service {
            private string serviceName;
            private string status;
            private string displayName;
            private string startMode;

            public Service() {
            }

            public Service(string name, string displayName, string status) {
                this.serviceName = name;
                this.status = status;
                this.displayName = displayName;
            }

            public Service(string name, string displayName, string status, string startMode) {
                this.serviceName = name;
                this.status = status;
                this.displayName = displayName;
                this.startMode = startMode;
            }

            
            public string DisplayName {
                get { return this.displayName; }
                set { this.displayName = value; }
            }

            public string ServiceName {
                get { return this.serviceName; }
                set { this.serviceName = value; }            
            }

            public string Status {
                get { return this.status; }
                set { this.status = value; }
            }

            public string StartMode {
                get { return this.startMode; }
                set { this.startMode = value; }
            }
        }

        /// <summary>
        /// Returns false on any exception, including a wait that runs out before the service
        /// reports Running.
        /// </summary>
        public static bool StartService(string serviceName, int timeoutMilliseconds) {
            ServiceController service = new ServiceController(serviceName);

            try {
                // this cmd is not for disable mode
                if (GetStartMode(serviceName) == "Disabled") {
                    // This change of start mode stays in effect after the call, whether or not the
                    // start then succeeds.
                    SetStartMode(serviceName, "Auto");
                }

                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false on any exception, such as a service that is already stopped or a wait that
        /// runs out.
        /// </summary>
        public static bool StopService(string serviceName, int timeoutMilliseconds) {
            ServiceController service = new ServiceController(serviceName);

            try {
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
            }
            catch {
                return false;
            }

            return true;
        }

        public static bool RestartService(string serviceName, int timeoutMilliseconds) {
            ServiceController service = new ServiceController(serviceName);

            try {
                // this cmd is not for disable mode
                if (GetStartMode(serviceName) == "Disabled") {
                    SetStartMode(serviceName, "Auto");
                }

                // TickCount is in milliseconds, so the difference measures how much of the budget
                // the stop phase used.
                int ticksAtStart = Environment.TickCount;
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

                // Stop is only called on a service that is not already stopped, so a stopped
                // service goes straight to Start.
                if (service.Status != ServiceControllerStatus.Stopped) {
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                }
               
                // count the rest of the timeout
                int ticksAfterStop = Environment.TickCount;
                // Start gets what is left of the one shared budget: with 30000 ms given and a stop
                // that took 12000 ms, the start wait is 18000 ms.
                timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds - (ticksAfterStop - ticksAtStart));

                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch {
                return false;
            }

            return true;
        }


        /// <summary>
        /// There is no try block, so any exception from the controller, such as one for an unknown
        /// service name, reaches the caller; the result is the enum name, like "Running".
        /// </summary>
        public static string GetServiceStatus(string serviceName) {
            ServiceController service = new ServiceController(serviceName);

            return service.Status.ToString();
        }

        /// <summary>
        /// Returns an empty string on any failure, so callers comparing it with "Disabled" treat an
        /// unreadable mode as not disabled.
        /// </summary>
        public static string GetStartMode(string serviceName) {
            string startMode = string.Empty;

            try {
                ManagementObject wmiService = new ManagementObject("Win32_Service.Name='" + EscapeWmiValue(serviceName) + "'");
                startMode = wmiService["StartMode"].ToString();
            }
            catch (Exception ex) {
            }

            return startMode;
        }

        /// <summary>
        /// Adds one entry per service that GetServices returns; StartMode is left unset.
        /// </summary>
        public static List<Service> GetServiceNames()        {
            List<Service> services = new List<Service>();

            ServiceController[] controllers = ServiceController.GetServices();

            foreach (ServiceController controller in controllers) {
                services.Add(new Service(controller.ServiceName, controller.DisplayName, controller.Status.ToString()));
            }

            return services;
        }

        public static bool SetStartMode(string serviceName, string mode) {
            try {
                System.Security.PermissionSet permissions = 
                    new System.Security.PermissionSet(System.Security.Permissions.PermissionState.Unrestricted);
                // A caller without full trust makes Demand throw, which the catch below turns into
                // false.
                permissions.Demand();

                ManagementObject wmiService = new ManagementObject("Win32_Service.Name='" + EscapeWmiValue(serviceName) + "'");
                ManagementBaseObject startModeParams = wmiService.GetMethodParameters("ChangeStartMode");

                startModeParams["StartMode"] = mode;
                // ChangeStartMode answers 0 when the mode was changed and a WMI error code otherwise.
                ManagementBaseObject result = wmiService.InvokeMethod("ChangeStartMode", startModeParams, null);
                // A nonzero code is reported only as false; the code itself is not passed on.
                if ((uint)result["ReturnValue"] != 0) {
                    return false;
                }
            }
            catch (Exception ex) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, so the backslash added before a quote
        /// is not doubled again: a'b becomes a\'b. Null becomes empty.
        /// </summary>
        private static string EscapeWmiValue(string value) {
            if (value == null) {
                return string.Empty;
            }

            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}
