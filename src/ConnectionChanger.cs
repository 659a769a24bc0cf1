// Debug switch of the web server: when set, a debug environment talks to this host instead.
public static class ConnectionChanger
{
	public static string https_host = string.Empty;
}
