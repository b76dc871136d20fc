// Stand-in.
namespace UnityImageLoader { }
