/*
 * Defines three internal string constants, a name, an XML namespace and a prefix, for labelling
 * GZip message encoding in policy metadata; the class holds no logic.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel;
using System.IO.Compression;

namespace BelveNo.Recorder.ServiceContracts.GZipEncoder
{
  internal static class GZipMessageEncodingPolicyConstants
  {
    public const string GZipEncodingName = "GZipEncoding";
    public const string GZipEncodingNamespace = "http://schemas.microsoft.com/ws/06/2004/mspolicy/netgzip1";
    public const string GZipEncodingPrefix = "gzip";
  }
}
