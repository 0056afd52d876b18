/*
 * Stand-in for the image engine's camera-profile catalogue (MiplWrapper). It holds no camera
 * database: a name is its own canonical name and only synonym, and no profile can be extracted.
 */
using System.Collections.Generic;

namespace MiplWrapper
{
    public class MiplCameraProfiles
    {
        public string GetCanonizedDcpName(string name) => name;

        public IList<string> GetDcpSynonymsForName(string name) => new List<string> { name };

        public bool GetExtractedDcpProfileFromDng(string dngPath, string dcpPath) => false;
    }
}
