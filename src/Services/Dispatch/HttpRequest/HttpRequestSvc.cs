/*
 * Sends one HTTP request described by RequestInfo and reports whether the server answered with a
 * success status. Trigger wraps the private TriggerAsync, which checks the request, builds an
 * HttpClient whose base address is the target's scheme and authority, applies the headers the user
 * entered, and makes the call for the chosen verb. A failed trigger disables the item. The item is
 * saved through ISerializable: GetObjectData writes Name, IsEnabled and a string form of
 * RequestInfo, and the streaming constructor reads the same three keys back.
 */
using System;
using Unity;
using Dispatch.Services.Logging;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using Microsoft.VisualStudio.Services.WebApi;

namespace Dispatch.Services.Dispatch.HttpRequest
{
  [Serializable]
  internal class HttpRequestSvc : BaseDispatch
  {
    /// <summary>
    /// Replaced as a whole on deserialization; the parameterless constructor starts it as an empty
    /// HttpRequestInfo.
    /// </summary>
    public HttpRequestInfo RequestInfo { get; private set; }

    /// <summary>
    /// Unity uses this constructor when resolving a new item, so new items start enabled with an
    /// empty request.
    /// </summary>
    [InjectionConstructor]
    public HttpRequestSvc()
    {
      Name = "HTTP Request";
      IsEnabled = true;

      RequestInfo = new HttpRequestInfo();
    }

    /// <summary>
    /// Called during deserialization; the key names must match those written by GetObjectData.
    /// </summary>
    public HttpRequestSvc( SerializationInfo info, StreamingContext context )
    {
      Name = (string)info.GetValue( "Name", typeof( string ) );
      IsEnabled = (bool)info.GetValue( "IsEnabled", typeof( bool ) );

      // RequestInfo is stored as a Base64 string rather than a nested object, so it must be read
      // back with the same Common.Utils helper that wrote it.
      var serialized = (string)info.GetValue( "RequestInfo", typeof( string ) );
      RequestInfo = Common.Utils.Deserialize<HttpRequestInfo>( serialized );
    }

    /// <summary>
    /// An invalid request returns false without sending anything, and any exception from building
    /// the URI, parsing headers or sending is logged and also yields false instead of propagating.
    /// </summary>
    private async Task<bool> TriggerAsync()
    {
      var success = false;

      if ( RequestInfo.IsValid() )
      {
        try
        {
          using ( var httpClient = new HttpClient() )
          {
            httpClient.DefaultRequestHeaders.ExpectContinue = false;
            // NOTE: RequestInfo contains just a Uri string but HttpClient.GetAsync
            // requires a relative or absolute Uri.  This is ugly dunno what better
            // way to handle this at the moment
            var absUri = new Uri( $"{RequestInfo.GetUri().GetLeftPart( UriPartial.Authority )}/" );
            var relUri = absUri.MakeRelativeUri( RequestInfo.GetUri() );
            
            httpClient.BaseAddress = absUri;
            var contenttype = "text/plain";

            // Parse the headers and apply to default request resource
            if ( !String.IsNullOrWhiteSpace( RequestInfo.Headers ) )
            {
              // Both CRLF and LF line endings are accepted; lines without a colon, blank ones
              // included, are skipped.
              var headers = RequestInfo.Headers.Split( new[] { "\r\n", "\n" }, StringSplitOptions.None );
              foreach ( var item in headers )
              {
                if ( item.Contains( ':' ) )
                {
                  var parts = item.Split( ':' );
                  var key = parts[0].Trim();
                  // Rejoining from the second part keeps any colons in the value, so
                  // "Authorization: Bearer a:b" yields key "Authorization" and value "Bearer a:b".
                  var val = string.Join( ":", parts, 1, parts.Length - 1 ).Trim();

                  if ( key.ToLowerInvariant() == "content-type" )
                  {
                    // Content-Type is kept for the body instead of becoming a header, and only the
                    // media type before any ';' is used, so "application/json; charset=utf-8"
                    // becomes "application/json".
                    contenttype = val.Split( ';' )[0];
                  }
                  else if ( key.ToLowerInvariant() == "accept" )
                  {
                    httpClient.DefaultRequestHeaders.Accept.Add( new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue( val ) );
                  }
                  else
                  {
                    httpClient.DefaultRequestHeaders.Add( key, val );
                  }
                }
              }
            }

            // GET requests and blank payloads send an empty body; otherwise the payload goes out
            // as UTF-8 with the parsed content type, which defaults to text/plain.
            var body = new StringContent( String.Empty );
            if ( RequestInfo.Verb != HttpRequestInfo.VerbType.GET && !String.IsNullOrWhiteSpace( RequestInfo.Payload ) )
            {
              body = new StringContent( RequestInfo.Payload, Encoding.UTF8, contenttype );
            }

            Task<HttpResponseMessage> t = null;
            if ( RequestInfo.Verb == HttpRequestInfo.VerbType.POST )
            {
              t = httpClient.PostAsync( relUri, body );
            }
            else if ( RequestInfo.Verb == HttpRequestInfo.VerbType.PATCH )
            {
              t = httpClient.PatchAsync( RequestInfo.URI, body );
            }
            else if ( RequestInfo.Verb == HttpRequestInfo.VerbType.PUT )
            {
              t = httpClient.PutAsync( relUri, body );
            }
            else if ( RequestInfo.Verb == HttpRequestInfo.VerbType.DELETE )
            {
              t = httpClient.DeleteAsync( RequestInfo.URI, body );
            }
            else
            {
              // Any verb not matched above, GET included, is sent as GET.
              t = httpClient.GetAsync( relUri );
            }

            var response = await t;
            // Only 2xx statuses count as success; the response body is not read.
            success = response.IsSuccessStatusCode;
          }
        }
        catch ( Exception ex )
        {
          LoggerSvc.Log( "Threw while triggering a HTTP request", ex );
        }
      }

      return success;
    }

    public override async Task<bool> Trigger()
    {
      var success = await TriggerAsync();

      // A failure disables the item and a later success enables it again.
      IsEnabled = success;

      return success;
    }

    public override void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      info.AddValue( "Name", Name, typeof( string ) );
      info.AddValue( "IsEnabled", IsEnabled, typeof( bool ) );

      info.AddValue( "RequestInfo", Common.Utils.Serialize( RequestInfo ), typeof( string ) );
    }

    protected override void Dispose( bool disposing )
    {
      base.Dispose( disposing );
    }
  }
}
