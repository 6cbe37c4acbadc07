/*
 * Returns a fixed UPnP service description for the content directory. Its action names match the
 * cases ContentDirectoryControlHandler switches on, its in-arguments match the names that handler
 * looks up in the request body, and its out-arguments name the response elements that handler
 * builds from the service's result keys. Adding or renaming an action therefore means changing
 * this text, the control handler's switch and the service together.
 */
using System.IO;
using System.Text;
using HTTP;
using SmartView2.Core;

namespace DLNA.HttpHandler
{
	/// <summary>
	/// Serves the ContentDirectory service description: the actions of ContentDirectoryUPnPService,
	/// whose argument names are the keys the service reads and returns.
	/// </summary>
	public class ContentDirectorySddHandler : IHttpHandler
	{
		/// <summary>
		/// ContentDirectoryDddHandler publishes this path as SCPDURL, so clients find this
		/// description through the device description.
		/// </summary>
		public const string Path = "/ContentDirectory/sdd.xml";

		/// <summary>
		/// Each argument points at a state variable below for its type: StartingIndex and
		/// RequestedCount are ui4, though the control handler passes them to Browse as unparsed
		/// strings. BrowseFlag allows only BrowseMetadata or BrowseDirectChildren; the other four
		/// actions have out-arguments only, so the handler reads no arguments for them.
		/// </summary>
		private const string Description = @"<?xml version=""1.0"" encoding=""utf-8""?>
<scpd xmlns=""urn:schemas-upnp-org:service-1-0"">
  <specVersion><major>1</major><minor>0</minor></specVersion>
  <actionList>
    <action>
      <name>Browse</name>
      <argumentList>
        <argument><name>ObjectID</name><direction>in</direction><relatedStateVariable>A_ARG_TYPE_ObjectID</relatedStateVariable></argument>
        <argument><name>BrowseFlag</name><direction>in</direction><relatedStateVariable>A_ARG_TYPE_BrowseFlag</relatedStateVariable></argument>
        <argument><name>Filter</name><direction>in</direction><relatedStateVariable>A_ARG_TYPE_Filter</relatedStateVariable></argument>
        <argument><name>StartingIndex</name><direction>in</direction><relatedStateVariable>A_ARG_TYPE_Index</relatedStateVariable></argument>
        <argument><name>RequestedCount</name><direction>in</direction><relatedStateVariable>A_ARG_TYPE_Count</relatedStateVariable></argument>
        <argument><name>SortCriteria</name><direction>in</direction><relatedStateVariable>A_ARG_TYPE_SortCriteria</relatedStateVariable></argument>
        <argument><name>Result</name><direction>out</direction><relatedStateVariable>A_ARG_TYPE_Result</relatedStateVariable></argument>
        <argument><name>NumberReturned</name><direction>out</direction><relatedStateVariable>A_ARG_TYPE_Count</relatedStateVariable></argument>
        <argument><name>TotalMatches</name><direction>out</direction><relatedStateVariable>A_ARG_TYPE_Count</relatedStateVariable></argument>
        <argument><name>UpdateID</name><direction>out</direction><relatedStateVariable>A_ARG_TYPE_UpdateID</relatedStateVariable></argument>
      </argumentList>
    </action>
    <action>
      <name>GetSearchCapabilities</name>
      <argumentList>
        <argument><name>SearchCaps</name><direction>out</direction><relatedStateVariable>SearchCapabilities</relatedStateVariable></argument>
      </argumentList>
    </action>
    <action>
      <name>GetSortCapabilities</name>
      <argumentList>
        <argument><name>SortCaps</name><direction>out</direction><relatedStateVariable>SortCapabilities</relatedStateVariable></argument>
      </argumentList>
    </action>
    <action>
      <name>GetSystemUpdateID</name>
      <argumentList>
        <argument><name>Id</name><direction>out</direction><relatedStateVariable>SystemUpdateID</relatedStateVariable></argument>
      </argumentList>
    </action>
    <action>
      <name>X_GetFeatureList</name>
      <argumentList>
        <argument><name>FeatureList</name><direction>out</direction><relatedStateVariable>A_ARG_TYPE_Featurelist</relatedStateVariable></argument>
      </argumentList>
    </action>
  </actionList>
  <serviceStateTable>
    <stateVariable sendEvents=""no""><name>A_ARG_TYPE_ObjectID</name><dataType>string</dataType></stateVariable>
    <stateVariable sendEvents=""no""><name>A_ARG_TYPE_BrowseFlag</name><dataType>string</dataType><allowedValueList><allowedValue>BrowseMetadata</allowedValue><allowedValue>BrowseDirectChildren</allowedValue></allowedValueList></stateVariable>
    <stateVariable sendEvents=""no""><name>A_ARG_TYPE_Filter</name><dataType>string</dataType></stateVariable>
    <stateVariable sendEvents=""no""><name>A_ARG_TYPE_Index</name><dataType>ui4</dataType></stateVariable>
    <stateVariable sendEvents=""no""><name>A_ARG_TYPE_Count</name><dataType>ui4</dataType></stateVariable>
    <stateVariable sendEvents=""no""><name>A_ARG_TYPE_SortCriteria</name><dataType>string</dataType></stateVariable>
    <stateVariable sendEvents=""no""><name>A_ARG_TYPE_Result</name><dataType>string</dataType></stateVariable>
    <stateVariable sendEvents=""no""><name>A_ARG_TYPE_UpdateID</name><dataType>ui4</dataType></stateVariable>
    <stateVariable sendEvents=""no""><name>SearchCapabilities</name><dataType>string</dataType></stateVariable>
    <stateVariable sendEvents=""no""><name>SortCapabilities</name><dataType>string</dataType></stateVariable>
    <stateVariable sendEvents=""yes""><name>SystemUpdateID</name><dataType>ui4</dataType></stateVariable>
    <stateVariable sendEvents=""no""><name>A_ARG_TYPE_Featurelist</name><dataType>string</dataType></stateVariable>
  </serviceStateTable>
</scpd>";

		/// <summary>
		/// The description does not depend on the device, so every instance serves the same text.
		/// </summary>
		public ContentDirectorySddHandler(string deviceIp)
		{
		}

		/// <summary>
		/// Same constant as Path, so the handler's route and the published SCPDURL stay equal.
		/// </summary>
		public string Prefix
		{
			get { return Path; }
		}

		/// <summary>
		/// Each reply gets a fresh stream over the UTF-8 bytes, matching the encoding the XML
		/// declaration states; Encoding.UTF8.GetBytes writes no byte-order mark.
		/// </summary>
		public IHttpResponse HandleRequest(IHttpRequest request)
		{
			return new HttpResponse(request, HttpCode.Ok, "text/xml; charset=\"utf-8\"", new MemoryStream(Encoding.UTF8.GetBytes(Description)), "");
		}
	}
}
