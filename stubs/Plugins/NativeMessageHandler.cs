// Stand-in for modernhttpclient: the platform's native HTTP handler is a plain HttpClientHandler here.
using System.Net.Http;

namespace ModernHttpClient
{
	public class NativeMessageHandler : HttpClientHandler
	{
	}
}
