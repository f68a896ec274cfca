using System;

namespace Dispatch.Services.Dispatch.HttpRequest
{
    /// <summary>
    /// Serializable Http Request Info
    /// </summary>
    [Serializable]
    class HttpRequestInfo
    {
        public enum VerbType
        {
            GET,
            POST,
            PUT,
            PATCH,
            DELETE
        };

        /// <summary>
        /// Creates An HttpRequestInfo Type
        /// </summary>
        public HttpRequestInfo()
        {
            Verb = HttpRequestInfo.VerbType.GET;
            URI = "http://";
            Headers = string.Empty;
            Payload = string.Empty;
        }

        /// <summary>
        /// Gets And Sets The HTTP Verb To Use
        /// </summary>
        public HttpRequestInfo.VerbType Verb
        {
            get;
            set;
        }

        /// <summary>
        /// Gets And Sets The URI To Use
        /// </summary>
        public string URI
        {
            get;
            set;
        }

        /// <summary>
        /// Gets And Sets The Request Headers
        /// </summary>
        public string Headers
        {
            get;
            set;
        }

        /// <summary>
        /// Gets And Sets The Request Payload
        /// </summary>
        public string Payload
        {
            get;
            set;
        }

        /// <summary>
        /// Determines Whether We Have A Valid Request To Send
        /// </summary>
        /// <returns>Whether The Request Is Valid Or Not</returns>
        public bool IsValid()
        {
            bool valid = true;
            valid = valid && Uri.IsWellFormedUriString(URI, UriKind.Absolute);
            return valid;
        }

        /// <summary>
        /// Returns null instead of throwing when the URI is invalid.
        /// </summary>
        public Uri GetUri()
        {
            Uri uri = null;
            if (IsValid())
            {
                uri = new Uri(URI);
            }
            return uri;
        }
    }
}
