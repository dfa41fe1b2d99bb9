/*
 * The supported-device catalogue, read once from conf.xml beside the exe. Each <Device> is one
 * model with either one firmware (NewIOSVersion/NewURL/MD5Value on the element; MD5Value holds the
 * firmware's SHA-1, which VerifyingPage checks) or several <Version> children. A relative NewURL
 * is resolved against the firmware server: the environment variable FIXIOS_FIRMWARE_URL when it is
 * set, else the BaseURL attribute of the root.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace Syromex.FixiOSDevice
{
    /// <summary>
    /// One supported model from conf.xml. A missing attribute comes back from GetAttribute as an
    /// empty string, not null. Either the three single-firmware fields or VeList is filled, never
    /// both, and VeList stays null without Version children.
    /// </summary>
    internal class DeviceTypeMap
    {
        public string ProductCode;
        public string DisplayName;
        public string ProductType;
        public string Model;
        public string NewIOSVersion;
        public string NewURL;
        public string MD5Value;
        public VersionInfoMap[] VeList;
    }

    internal class Configs
    {
        public const string FirmwareUrlVariable = "FIXIOS_FIRMWARE_URL";

        /// <summary>
        /// Created on the first read of Instance from the config file in Global.AppPath; later
        /// reads reuse it.
        /// </summary>
        private static Configs instance;

        private DeviceTypeMap[] supportDevice = new DeviceTypeMap[0];

        public static Configs Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Configs(Path.Combine(Global.AppPath, Global.CONF_FILE_NAME));
                }
                return instance;
            }
        }

        /// <summary>
        /// Any failure, including a missing file or malformed XML, is only traced. supportDevice is
        /// assigned once after the whole parse, so a failure anywhere leaves the empty catalogue
        /// rather than a partial one.
        /// </summary>
        public Configs(string fileName)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(fileName);
                string baseUrl = Environment.GetEnvironmentVariable(FirmwareUrlVariable);
                if (string.IsNullOrEmpty(baseUrl))
                    baseUrl = doc.DocumentElement.GetAttribute("BaseURL");
                List<DeviceTypeMap> devices = new List<DeviceTypeMap>();
                // GetElementsByTagName searches all descendants, so Device elements count at any
                // depth. A device's Version elements are likewise found at any depth below it.
                foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Device"))
                {
                    DeviceTypeMap map = new DeviceTypeMap();
                    map.ProductCode = e.GetAttribute("ProductCode");
                    map.DisplayName = e.GetAttribute("DisplayName");
                    map.ProductType = e.GetAttribute("ProductType");
                    map.Model = e.GetAttribute("Model");
                    XmlNodeList versions = e.GetElementsByTagName("Version");
                    if (versions.Count == 0)
                    {
                        map.NewIOSVersion = e.GetAttribute("NewIOSVersion");
                        map.NewURL = ResolveUrl(baseUrl, e.GetAttribute("NewURL"));
                        map.MD5Value = e.GetAttribute("MD5Value");
                    }
                    else
                    {
                        map.VeList = new VersionInfoMap[versions.Count];
                        for (int i = 0; i < versions.Count; i++)
                        {
                            XmlElement v = (XmlElement)versions[i];
                            map.VeList[i].NewIOSVersion = v.GetAttribute("NewIOSVersion");
                            map.VeList[i].NewURL = ResolveUrl(baseUrl, v.GetAttribute("NewURL"));
                            map.VeList[i].MD5Value = v.GetAttribute("MD5Value");
                        }
                    }
                    devices.Add(map);
                }
                supportDevice = devices.ToArray();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Configs: " + fileName + ": " + ex.Message);
            }
        }

        private static string ResolveUrl(string baseUrl, string url)
        {
            if (string.IsNullOrEmpty(baseUrl) || Uri.IsWellFormedUriString(url, UriKind.Absolute))
                return url;
            return new Uri(new Uri(baseUrl.TrimEnd('/') + "/"), url).ToString();
        }

        public DeviceTypeMap[] SupportDevice
        {
            get { return supportDevice; }
        }
    }
}
