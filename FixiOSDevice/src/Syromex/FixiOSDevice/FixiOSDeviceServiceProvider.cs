/*
 * The one registry of the program's services, keyed by type: the main window and the device and
 * repair pages register their navigation interfaces here and the other pages look them up.
 */
using System;
using System.Collections.Generic;

namespace Syromex.FixiOSDevice
{
    public class FixiOSDeviceServiceProvider : IServiceProvider
    {
        private static FixiOSDeviceServiceProvider instance = new FixiOSDeviceServiceProvider();

        private Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static FixiOSDeviceServiceProvider Instance
        {
            get { return instance; }
        }

        public void AddService(Type serviceType, object service)
        {
            lock (services)
            {
                services.Add(serviceType, service);
            }
        }

        public void RemoveService(Type serviceType)
        {
            lock (services)
            {
                services.Remove(serviceType);
            }
        }

        public object GetService(Type serviceType)
        {
            lock (services)
            {
                object service;
                services.TryGetValue(serviceType, out service);
                return service;
            }
        }
    }
}
