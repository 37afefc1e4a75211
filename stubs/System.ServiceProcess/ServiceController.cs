// Stand-in for the framework's System.ServiceProcess, which Mono leaves unimplemented on Linux: a
// service controller that keeps each service's state in this process. Every service starts out
// stopped.
using System;
using System.Collections.Generic;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1, StartPending = 2, StopPending = 3, Running = 4, ContinuePending = 5, PausePending = 6, Paused = 7
    }

    public class ServiceController
    {
        private static readonly Dictionary<string, ServiceControllerStatus> states = new Dictionary<string, ServiceControllerStatus>();

        public string ServiceName { get; set; }

        public ServiceControllerStatus Status
        {
            get
            {
                lock (states)
                {
                    ServiceControllerStatus status;
                    // A name with no recorded state reads as Stopped here, where the framework
                    // throws for a service that does not exist.
                    return states.TryGetValue(ServiceName, out status) ? status : ServiceControllerStatus.Stopped;
                }
            }
        }

        /// <summary>
        /// Goes straight to Running, without the StartPending step a real service passes through.
        /// </summary>
        public void Start() { Change(ServiceControllerStatus.Running); }

        public void Stop() { Change(ServiceControllerStatus.Stopped); }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            for (DateTime until = DateTime.UtcNow + timeout; Status != desiredStatus; Threading.Thread.Sleep(100))
            {
                if (DateTime.UtcNow > until)
                    throw new TimeoutException("Service " + ServiceName + " did not reach " + desiredStatus + ".");
            }
        }

        /// <summary>Nothing to release: the state lives in this process.</summary>
        public void Close() { }

        private void Change(ServiceControllerStatus to)
        {
            lock (states)
            {
                if (Status == to)
                    throw new InvalidOperationException("Service " + ServiceName + " is already " + to + ".");
                states[ServiceName] = to;
            }
        }
    }
}
