#pragma warning disable

using System;
using System.Text;

using BestHTTP.Extensions;
using BestHTTP.PlatformSupport.Memory;

#if !NETFX_CORE
using Encoding_t = System.Text.Encoding;
#else
using Encoding_t = System.Object;
#endif

namespace BestHTTP.Forms
{
    /// <summary>
    /// Form usage rules.
    /// </summary>
    public enum HTTPFormUsage
    {
        Automatic,
        UrlEncoded,
        Multipart,
        Unity
    }
}
