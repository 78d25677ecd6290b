// Stand-in for ModernHttpClient (not served here): the platform's native HTTP handler is .NET's own handler.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler { }
}
