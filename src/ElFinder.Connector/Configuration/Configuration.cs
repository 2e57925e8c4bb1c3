/*
 * Reads connector settings from appSettings afresh on every property access, so nothing is cached.
 * Folder settings are resolved and created on each read. Numeric settings are parsed and throw
 * when missing or not integers.
 */
using System;
using System.Configuration;
using System.IO;

namespace ElFinder.Connector.Configuration
{
    public static class Configuration
    {
        public static string RootPath { get { return Folder("RootPath"); } }

        public static string TmbDir { get { return Folder("TmbDir"); } }

        public static string TmbUrl { get { return ConfigurationManager.AppSettings["TmbUrl"]; } }

        public static int TmbsAtOnce { get { return int.Parse(ConfigurationManager.AppSettings["TmbsAtOnce"]); } }

        public static int CacheDuration { get { return int.Parse(ConfigurationManager.AppSettings["CacheDuration"]); } }

        private static string Folder(string name)
        {
            // A relative setting is joined to the base directory, while an absolute one replaces
            // it; GetFullPath also folds out any '..' segments.
            string path = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings[name]));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
