/*
 * Decides whether a newer build is published. It compares the executing assembly's version with a
 * version string downloaded from Config.UpdateUrl joined to Config.VersionFileName. GetVersions
 * performs the download and parsing, Check compares the pair, and GetVersion returns only the
 * local version as text.
 */
using System;
using System.Reflection;

namespace Sync.Utils
{
    public static class UpdateApp
    {
        public static bool Check()
        {
            try
            {
                var (localVersion, remoteVersion) = GetVersions();

                return remoteVersion > localVersion;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public static string GetVersion()
        {
            var localVersion = Assembly
                .GetExecutingAssembly()
                .GetName()
                .Version;

            return localVersion.ToString();
        }

        public static (Version localVersion, Version remoteVersion) GetVersions()
        {
            try
            {
                var updateUrl = Sync.AppServices.Configs.Config.UpdateUrl;
                var versionFile = Sync.AppServices.Configs.Config.VersionFileName;

                var url = updateUrl + "/" + versionFile;

                var http = new HttpClient();

                // .Result blocks the calling thread until the download completes.
                var remote = http.GetStringAsync(url).Result;
                // Text that does not parse as a version throws, and the catch below rethrows it as
                // a plain Exception.
                var remoteVersion = new Version(remote);

                var localVersion = Assembly
                    .GetExecutingAssembly()
                    .GetName()
                    .Version;

                return (localVersion, remoteVersion);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
