/*
 * Forwards camera colour-profile requests to one shared MiplCameraProfiles instance and returns
 * its results unchanged. The synonym lookup expects a canonized name, so a caller with a raw
 * camera name should canonize it first and then ask for synonyms of the result.
 */
using MiplWrapper;
using System.Collections.Generic;

namespace Common.Infrastructure.Common
{
    /// <summary>
    /// Helper to work with DCP profiles.
    /// </summary>
    public static class DCPHelper
    {
        private static readonly MiplCameraProfiles _miplCameraProfiles;

        /// <summary>
        /// Runs once, before the first call to any method, so every call shares this wrapper. If
        /// this constructor throws, each later use of the class throws TypeInitializationException.
        /// </summary>
        static DCPHelper()
        {
            _miplCameraProfiles = new MiplCameraProfiles();
        }

        /// <summary>
        /// Get canonized versions of the DCPName (canonical name, probably the same as the camera make and model)
        /// for example:
        /// - input "CanonEOS 7D markperator" output "CanonEOS 7D Mark II"
        /// - input "SonyILCA7M3" output "SonyILCE7M3"
        /// - input "SonyILCE9" output "SonyILCE9"
        /// </summary>
        public static string GetCanonizedDcpName(this string name)
        {
            return _miplCameraProfiles.GetCanonizedDcpName(name);
        }

        /// <summary>
        /// Get known synonyms for a given (canonized) DPC name.
        /// </summary>
        public static IList<string> GetDcpSynonymsForName(this string name)
        {
            return _miplCameraProfiles.GetDcpSynonymsForName(name);
        }

        /// <summary>
        /// Extract a raw .dcp profile from a .dng and save it to disc.
        /// </summary>
        public static bool GetExtractedDcpProfileFromDng(this string dngPath, string dcpPath)
        {
            return _miplCameraProfiles.GetExtractedDcpProfileFromDng(dngPath, dcpPath);
        }
    }
}
