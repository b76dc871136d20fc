using System;
#if !UNITY_WEBGL || UNITY_EDITOR
#endif

using BestHTTP.Core;
using BestHTTP.Extensions;

namespace BestHTTP.Caching
{
    public interface HttpCacheUriBuilder
    {
        Uri BuildCacheUri(Uri uri);
    }
}
