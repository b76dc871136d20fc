using System;
#if NETFX_CORE && !UNITY_EDITOR
using System.Net.WebSockets;
#endif
using System.Collections.Generic;
using System.IO;

using BestHTTP.Authentication;
using BestHTTP.Extensions;
using BestHTTP.Logger;
using BestHTTP.Proxies;
using BestHTTP.Streams;

using BestHTTP.Core;
using BestHTTP.PlatformSupport.Memory;
using BestHTTP.Timings;

#if UNITY_WEBGL && !UNITY_EDITOR
using Stream = BestHTTP.PlatformSupport.IO.FileStream;
#else
using Stream = System.IO.Stream;
#endif

namespace BestHTTP
{
    /// <summary>
    /// Supported protocols.
    /// </summary>
    public enum SupportedProtocols
    {
        /// <summary>
        /// Unknown/Unsupported protocol.
        /// </summary>
        Unknown,

        /// <summary>
        /// HTTP/1 protocol.
        /// </summary>
        HTTP,

        /// <summary>
        /// WebSocket protocol.
        /// </summary>
        WebSocket,

        /// <summary>
        /// ServerSent Events protocol.
        /// </summary>
        ServerSentEvents,
    }

    #region Delegate Declarations

    /// <summary>
    /// This delegate type enables the tracking of enumeration operations over the Headers Dictionary. This can be used to map eTags to the read data speeding up Custom Caching solutions.
    /// </summary>
    /// <param name="header">The enumerated HTTPRequest's header Key.</param>
    /// <param name="values">The enumerated HTTPRequest's header value List.</param>
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);

    /// <summary>
    /// This delegate type receives the progress information through the downloading of the content.
    /// </summary>
    /// <param name="downloaded">Total amount of downloaded content in bytes. This value doesn't include any currently<see cref="HTTPResponse.GetStreamedFragments"/> (if any).</param>
    /// <param name="downloadLength">The length of the content in bytes that will be downloaded. It can be zero if the length header is missing.</param>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

    /// <summary>
    /// This delegate type receives the progress information through the uploading of the content.
    /// </summary>
    /// <param name="uploaded">Total amount of uploaded content in bytes.</param>
    /// <param name="uploadLength">The length of the content in bytes that will be uploaded.</param>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// This delegate type receives the finished request together with its response.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// This delegate type is called before a redirection to the given uri.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    /// <summary>
    /// This event can distinct protocols, so later it can be removed if a protocol becomes outdated, or we can inject new implementations.
    /// </summary>
    public interface IProtocol
    {
        bool IsClosed { get; }

        void HandleEvents();
    }

    #endregion
}
