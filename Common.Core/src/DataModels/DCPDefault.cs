/*
 * One default camera profile choice as DcpFilesCollection keeps it in DefaultCameraProfiles.xml:
 * the canonized camera name and model, and the full path of the chosen .dcp file. The
 * parameterless constructor and public setters are there for the XML serializer.
 */
namespace Common.Core.DataModels
{
    public class DCPDefault
    {
        public string CanonizedCameraNameModel { get; set; }

        public string DefaultDcpFileName { get; set; }

        public DCPDefault()
        {
        }

        public DCPDefault(string canonizedCameraNameModel, string defaultDcpFileName)
        {
            CanonizedCameraNameModel = canonizedCameraNameModel;
            DefaultDcpFileName = defaultDcpFileName;
        }
    }
}
